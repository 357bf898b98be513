// Stand-in for the Standard Assets' first-person character controller scripts: they hold the settings
// that src/ changes; walking and looking are done by the host's goto and look commands.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
}

public class FPSInputController : MonoBehaviour
{
}

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement ();
	public CharacterMotorJumping jumping = new CharacterMotorJumping ();
}

public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10, maxSidewaysSpeed = 10, maxBackwardsSpeed = 10;
}

public class CharacterMotorJumping
{
	public bool enabled = true;
}
