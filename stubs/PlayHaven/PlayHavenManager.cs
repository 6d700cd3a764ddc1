// Stands in for the PlayHaven ad SDK's manager: a scene component that is Instance once it wakes
// and stays through scene loads (the game asks it for "game_resume" in any scene); a second copy
// removes itself.
// There is no ad service here, so ContentRequest shows no content; it keeps the placements asked
// for, so a caller's request can be seen.
using System.Collections.Generic;
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager : MonoBehaviour
	{
		public static PlayHavenManager Instance { get; private set; }

		/// <summary>The placements asked for, in order.</summary>
		public readonly List<string> placements = new List<string>();

		void Awake()
		{
			if (Instance != null) { Destroy(gameObject); return; }
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>Shows no content (there is no ad service); keeps the placement and returns its request id.</summary>
		public int ContentRequest(string placement) { placements.Add(placement); return placements.Count; }
	}
}
