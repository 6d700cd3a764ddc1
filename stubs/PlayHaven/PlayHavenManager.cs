// Stands in for the PlayHaven ad SDK: there is no ad service here, so Instance stays null.
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager : MonoBehaviour
	{
		public static PlayHavenManager Instance { get { return null; } }

		/// <summary>No content is ever shown; the request id is 0.</summary>
		public int ContentRequest(string placement) { return 0; }
	}
}
