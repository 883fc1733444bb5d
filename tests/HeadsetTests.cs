/*
 * Runs the headset input path in Sessions started with android: true and entered into S01_01. Head
 * poses, given as yaw and pitch, drive the look angles, the player's yaw and the neck. Gamepad
 * axes and named buttons move, turn, shoot, reload and open the pause menu. The cases also check
 * the start angle and the stick's dead zone, and that ChangeGlass sets the cameras' field of view
 * and the weapon's position for each viewer type and platform.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 19: the headset path, with --android.</summary>
public class HeadsetTests
{
	static Transform Player => MnUserControl.UserConNode.transform;
	static MnInputManager InputNode => MnInputManager.MnInputNode;

	/// <summary>
	/// Wraps an angle into -180 to 180 for range checks. For example, 270 gives (270 + 540) % 360 -
	/// 180 = -90. The + 540 turns C#'s negative remainders positive, so -30 stays -30.
	/// </summary>
	static float Yaw(float a) => ((a % 360) + 540) % 360 - 180;

	[Fact]
	public void TheHeadPoseLooksAndTheGamepadMovesTurnsShootsReloadsAndOpensTheMenu()
	{
		using var s = new Session(android: true);
		s.EnterMap("S01_01");
		s.Run("head 30 10", "wait 0.1");
		Assert.Equal(30f, InputNode.LookEulerAngles.y, 1);
		Assert.Equal(30f, Player.eulerAngles.y, 1);
		Vector3 neck = MnUserControl.UserConNode.UserCharacterNode.NeckTran.eulerAngles;
		Assert.Equal(10f, neck.x, 1);
		Assert.Equal(30f, neck.y, 1);
		// Pitch -45 sets DirUp and pitch +45 sets DirDown.
		s.Run("head 0 -45", "wait 0.1");
		Assert.True(InputNode.mnkeystate.DirUp);
		s.Run("head 0 45", "wait 0.1");
		Assert.True(InputNode.mnkeystate.DirDown);

		var released = new GameObject("UpReleased");
		// The persistent call deactivates this object, so its activeSelf below shows whether
		// UUpEvent fired.
		MnUserControl.UserConNode.GetComponent<MnControlProperty>().UUpEvent.AddPersistentCall(released, "SetActive", false);
		s.Run("head 0 0", "axis VerticalCommon 1 1");
		Assert.InRange(Player.position.z, 3.3f, 3.7f);
		s.Run("axis HorizontalCommon 1 1", "wait 0.1");
		Assert.InRange(Yaw(Player.eulerAngles.y), 88f, 92f);
		Assert.False(released.activeSelf);

		Vector3 from = Player.position;
		s.Run("press KeyU 0.5", "wait 1");
		float walked = Vector3.Distance(from, Player.position);
		Assert.InRange(walked, 0.5f, 2f);
		// Backing up for as long as the forward walk brings the player back to within 0.3 of the
		// start.
		s.Run("press KeyD 0.5", "wait 1");
		Assert.InRange(Vector3.Distance(from, Player.position), 0f, 0.3f);
		s.Run("press KeyL 0.2", "wait 1");
		Assert.InRange(Yaw(Player.eulerAngles.y), 60f, 89f);
		s.Run("press KeyR 0.2", "wait 1");
		Assert.InRange(Yaw(Player.eulerAngles.y), 88f, 92f);

		// With the head turned to yaw -90, one confirm press spends one of the 12 rounds, and
		// BackJoystick refills the clip.
		s.Run("head -90 0", "wait 0.1", "press ConfirmJoystick 0.2");
		Assert.Equal(11, SessionPlay.Weapon.AmmoOnceCount);
		s.Run("press BackJoystick", "wait 2");
		Assert.Equal(12, SessionPlay.Weapon.AmmoOnceCount);
		s.Run("press MenuJoystick", "wait 0.6");
		Assert.Contains("panel UI_Pause", s.Show());
		s.Run("press ConfirmJoystick", "wait 0.6");
		Assert.DoesNotContain("panel UI_Pause", s.Show());
		Assert.Equal(MnGameManager.MnGameState.Play, MnGameManager.GameNode.State);
	}

	[Fact]
	public void TheStartAngleOffsetsTheHeadsYawAndTheStickHasADeadZone()
	{
		using var s = new Session(android: true);
		s.EnterMap("S01_01");
		s.Run("head 30 0");
		InputNode.SetStartAnagle(90);
		s.Run("wait 0.1");
		Assert.Equal(90f, InputNode.LookEulerAngles.y, 1);

		// Stick values of 0.45 either way fall inside the dead zone, so there is no turn and no
		// move. A value of -0.55 is past it and turns the look from 90 to 0.
		s.Run("axis HorizontalCommon 0.45 1", "axis VerticalCommon -0.45 1", "wait 0.1");
		Assert.Equal(90f, InputNode.LookEulerAngles.y, 1);
		Assert.Equal(Vector3.zero, Player.position);
		s.Run("axis HorizontalCommon -0.55 1", "wait 0.1");
		Assert.Equal(0f, InputNode.LookEulerAngles.y, 0);
	}

	[Fact]
	public void TheViewerTypeSetsTheThreeCamerasFieldOfViewAndTheWeaponFollowsTheGlassesFov()
	{
		using var s = new Session(android: true);
		s.EnterMap("S01_01");
		MnEyeRaycast eye = MnEyeRaycast.EyeRaycastNode;
		float[] fov = { 46, 98, 88, 96 };
		for (int i = 0; i < 4; i++)
		{
			MnGameManager.GameNode.ChangeGlass(i);
			Assert.Equal(fov[i], eye.CameraLNode.fieldOfView);
			Assert.Equal(fov[i], eye.CameraMNode.fieldOfView);
			Assert.Equal(fov[i], eye.CameraRNode.fieldOfView);
		}
		Assert.Equal(new Vector3(0.06f, -0.06f, 0f), MnUserControl.UserConNode.UserCharacterNode.WeaponRootTran.localPosition);

		// On a Windows player the same viewer index gives 96 and a different weapon offset.
		Application.platform = RuntimePlatform.WindowsPlayer;
		MnGameManager.GameNode.ChangeGlass(1);
		Assert.Equal(96f, eye.CameraMNode.fieldOfView);
		Assert.Equal(new Vector3(0.1f, -0.14f, -0.13f), MnUserControl.UserConNode.UserCharacterNode.WeaponRootTran.localPosition);
	}
}
