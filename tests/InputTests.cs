/*
 * Checks that ShakeCameras knocks a camera under a parent rig off its local offset within three
 * frames and that one second later it is back at that offset exactly.
 */
using UnityEngine;
using Xunit;

public class InputTests
{
	public InputTests() { World.Fresh(); }

	[Fact]
	public void ShakeCamerasJoltsTheGameCameraAndItSettlesBack()
	{
		Transform rig = new GameObject("Camera Pan").transform;
		rig.position = new Vector3(500, 300, 0);
		Camera_Shake cam = World.Make<Camera_Shake>("Main Camera");
		cam.transform.parent = rig;
		cam.transform.localPosition = new Vector3(0, 0, -10);
		Engine.Step();

		Camera_Shake.ShakeCameras();
		Engine.Step(3);
		Assert.NotEqual(new Vector3(0, 0, -10), cam.transform.localPosition);
		Engine.Run(1f);
		Assert.Equal(new Vector3(0, 0, -10), cam.transform.localPosition);
	}
}
