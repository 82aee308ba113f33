using UnityEngine;
using Xunit;

/// <summary>Keyboard input through GamePadControl, and switch chains (ButtonBase).</summary>
public class InputTests
{
	static void NewScene()
	{
		Host.Reset();
		Object.DestroyImmediate(GameSystem.instance);
		new GameObject("GamePadControl").AddComponent<GamePadControl>();
		// The pad keeps last frame's buttons in statics: a frame with no key clears what an earlier test held.
		Host.Step();
	}

	[Fact]
	public void DefaultKeysReachPadButtons()
	{
		NewScene();
		Host.SetKeys(KeyCode.RightArrow, KeyCode.Z);
		Host.Step();
		Assert.True(GamePadControl.GetButton(PAD_BUTTON.RIGHT));
		Assert.False(GamePadControl.GetButton(PAD_BUTTON.LEFT));
		Assert.True(GamePadControl.GetButtonDown(PAD_BUTTON.JUMP));

		// Held on: no longer a fresh press.
		Host.Step();
		Assert.True(GamePadControl.GetButton(PAD_BUTTON.R_DOWN));
		Assert.False(GamePadControl.GetButtonDown(PAD_BUTTON.JUMP));

		Host.SetKeys();
		Host.Step();
		Assert.False(GamePadControl.GetButton(PAD_BUTTON.RIGHT | PAD_BUTTON.JUMP));
	}

	[Fact]
	public void ButtonForwardsTriggerToItsTargets()
	{
		NewScene();
		GameObject first = new GameObject("first"), second = new GameObject("second");
		ActiveController target = new GameObject("target").AddComponent<ActiveController>();
		target.triggerObject = new[] { first, second };
		target.controllerType = ActiveController.Type.Loop;
		GameObject flag = new GameObject("flag");
		flag.AddComponent<Animator>();
		AnimatorFlagControler flagControler = flag.AddComponent<AnimatorFlagControler>();
		ButtonBase button = new GameObject("button").AddComponent<ButtonBase>();
		StageTests.Set(button, "triggerObject", new[] { target.gameObject, flag });
		Host.Step();
		Assert.True(first.activeSelf);
		Assert.False(second.activeSelf);

		button.TriggerEnter(ButtonType.NORMAL);
		Host.Step();
		Assert.False(first.activeSelf);
		Assert.True(second.activeSelf);
		Assert.True(flagControler.animator.GetBool("flag"));

		// A disabled button passes nothing on.
		button.buttonDisable = true;
		button.TriggerEnter(ButtonType.NORMAL);
		Host.Step();
		Assert.True(second.activeSelf);
	}
}
