// Stands in for Unity's ColorCorrectionCurves image effect; nothing is rendered, it only holds its enabled state.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour { }
