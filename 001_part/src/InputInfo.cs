using UnityEngine;

/// <summary>
/// Describes one bound input; two entries count as equal only if both are enabled, of the same
/// type, and share the key code for buttons or the joystick index for others.
/// </summary>
public struct InputInfo
{
	public bool enable;
	public InputType inputType;
	public int joystickIndex;
	public KeyCode keyCode;
	public KeyCode defaultKeyCode;
	
	public override bool Equals (object obj)
	{
		if (obj == null || GetType() != obj.GetType())
		{
			return false;
		}
		
		InputInfo info = (InputInfo)obj;
		if ( info.enable != enable )
		{
			return false;
		}
		// Two disabled entries never compare equal, so unused bindings never look like duplicates.
		if ( !info.enable && !enable )
		{
			//どっちも使用していない場合、別扱い
			return false;
		}
		if ( info.inputType == inputType )
		{
			if ( info.inputType == InputType.Button )
			{
				return (info.keyCode == keyCode);
			}
			else
			{
				return ( info.joystickIndex == joystickIndex );
			}
		}
		else
		{
			return false;
		}
	}

	public override int GetHashCode ()
	{
		// XORs all four fields, including defaultKeyCode, which Equals does not compare.
		return ( (int)inputType ^ joystickIndex ^ (int)keyCode ^ (int)defaultKeyCode );
	}
}
