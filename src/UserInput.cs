/*
 * Turns keyboard, controller and touch input into north, south, east or west steering for
 * GameManager.snake. As NGUI's fallThrough object it receives press and drag events that hit no
 * UI. In TAP mode a press steers from the snake head's screen position toward the touch. In SWIPE
 * mode a drag past a DPI-based distance steers along the drag, and a short press and release falls
 * back to the tap rule. Every direction goes through GetConstrainedSwipeDirection, with screen x
 * and y mapped to world x and z, and inputEnabled gates all steering but the debug keys.
 */
using UnityEngine;

public class UserInput : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance shares it and it keeps its value across scene loads until Start
	/// sets it again.
	/// </summary>
	public static bool inputEnabled = true;

    /// <summary>
    /// Minimum swipe length in inches: the pixel distance divided by the screen DPI must be greater
    /// than this.
    /// </summary>
    private const float SWIPE_DPI_MAGNITUDE_THRESHOLD = 0.15f;
    private const float SNAP_DISTANCE_THRESHOLD = 1f;
    private Vector2 startScreenPos;
    private Vector3 startWorldPos;

    private Vector3 currentWorldPos;
    private Vector2 currentScreenPos;

	private void Start()
    {
        UICamera.fallThrough = gameObject;
        // Screen.dpi is 0 when the platform cannot report it, so 300 is assumed; at 300 DPI a
        // swipe must travel more than 45 pixels.
        dpi = Screen.dpi != 0 ? Screen.dpi : 300f;
        // A head death in the last level turned input off (Snake.BreakupAtIndex).
        inputEnabled = true;
    }
    float dpi;

	/// <summary>
	/// Set by a press in SWIPE mode and read by OnDrag and the release branch; a press in TAP mode
	/// clears it.
	/// </summary>
	public static bool ongoingPress;

    private void Update()
    {
        // Debug keys, both outside the inputEnabled check: B breaks the snake at index 1, and R
        // calls ResetFTUE on the user data.
        if (Input.GetKeyDown(KeyCode.B))
        {
            GameManager.snake.BreakupAtIndex(1);
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            MonoSingleton<UserDataManager>.Instance.ResetFTUE();
        }
        if (inputEnabled && Input.GetKeyDown(KeyCode.UpArrow))
        {
            GameManager.snake.SetDirection(new Vector3(0, 0, 1));
        }
        if (inputEnabled && Input.GetKeyDown(KeyCode.DownArrow))
        {
            GameManager.snake.SetDirection(new Vector3(0, 0, -1));
        }
        if (inputEnabled && Input.GetKeyDown(KeyCode.LeftArrow))
        {
            GameManager.snake.SetDirection(new Vector3(-1, 0, 0));
        }
        if (inputEnabled && Input.GetKeyDown(KeyCode.RightArrow))
        {
            GameManager.snake.SetDirection(new Vector3(1, 0, 0));
        }
        // Checked every frame while the axes are non-zero, so a held stick keeps sending the same
        // direction. Axes of (0.3, -0.7) keep the vertical part and steer to (0, 0, -1).
        if (inputEnabled && Mathf.Abs(Input.GetAxis("Horizontal")) + Mathf.Abs(Input.GetAxis("Vertical")) > 0)
        {
            //Controller, joystick or keyboard.
            Vector2 directionVec = GetConstrainedSwipeDirection(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")));
            Vector3 direction = new Vector3(directionVec.x, 0, directionVec.y);
            GameManager.snake.SetDirection(direction);
        }
    }

    private void OnPress(bool isDown)
    {
        if (inputEnabled)
        {
            if (isDown)
            {
                startScreenPos = UICamera.lastTouchPosition;
                //Post-touch direction logic needs to know where "here" is.

                if (MonoSingleton<UserDataManager>.Instance.GetControlScheme() == EControlScheme.TAP)
                {
                    // WorldToScreenPoint returns a Vector3; assigning it to a Vector2 drops the
                    // depth, leaving pixel coordinates that can be compared with the touch.
                    Vector2 headScreenPosition = GameManager.gameCamera.cachedCamera.WorldToScreenPoint(GameManager.snake.head.cachedTransform.position);
                    // Touch minus head gives the direction from the head to the touch, so a tap to
                    // the right of the head and slightly above it steers east.
                    Vector2 tapDirection = GetConstrainedSwipeDirection(startScreenPos - headScreenPosition);
                    GameManager.snake.SetDirection(new Vector3(tapDirection.x, 0, tapDirection.y));
                    ongoingPress = false;
                }
                else if (MonoSingleton<UserDataManager>.Instance.GetControlScheme() == EControlScheme.SWIPE)
                {
                    ongoingPress = true;
                }
            }
            else if (MonoSingleton<UserDataManager>.Instance.GetControlScheme() == EControlScheme.SWIPE && ongoingPress)
            {
                currentScreenPos = UICamera.lastTouchPosition;
                Vector2 deltaPos = currentScreenPos - startScreenPos;

                // On release the distance decides. At 300 DPI, a 60-pixel move is 0.2 inches and
                // steers along the move; a 30-pixel move is 0.1 inches and steers toward the touch
                // from the head.
                if (deltaPos.magnitude / dpi > SWIPE_DPI_MAGNITUDE_THRESHOLD)
                {
                    Vector2 directionVec = GetConstrainedSwipeDirection(currentScreenPos - startScreenPos);
                    Vector3 direction = new Vector3(directionVec.x, 0, directionVec.y);
                    GameManager.snake.SetDirection(direction);
                }
                else
                {
                    Vector2 headScreenPosition = GameManager.gameCamera.cachedCamera.WorldToScreenPoint(GameManager.snake.head.cachedTransform.position);
                    Vector2 tapDirection = GetConstrainedSwipeDirection(startScreenPos - headScreenPosition);
                    GameManager.snake.SetDirection(new Vector3(tapDirection.x, 0, tapDirection.y));
                    
                }
            }
        }
    }

    private void OnDrag(Vector2 delta)
    {
        //Only do the drag distance thing if we're in swipe mode.
        if (inputEnabled && ongoingPress)
        {
            currentScreenPos = UICamera.lastTouchPosition;
            // Steers during the drag once the threshold is passed, so the snake turns before
            // release; the release branch repeats the check with the final position.
            if ((currentScreenPos - startScreenPos).magnitude / dpi > SWIPE_DPI_MAGNITUDE_THRESHOLD)
            {
                Vector2 directionVec = GetConstrainedSwipeDirection(currentScreenPos - startScreenPos);
                GameManager.snake.SetDirection(new Vector3(directionVec.x, 0, directionVec.y));
            }
        }
    }

    /// <summary>
    /// Calculates the direction from start point to end point, then constrains it to closest axis on the 2d plane. This corelates in-game to the cardinal directions,
    /// a.k.a. north, south, east, west.
    /// </summary>
    private Vector2 GetConstrainedSwipeDirection(Vector2 swipeDirection)
    {
        //Whichever axis is greatest as an absolute value survives.
        if (Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y))
        {
            // Ties go to the vertical axis: (2, -2) zeroes x and gives (0, -1), while (-3, 2)
            // gives (-1, 0).
            swipeDirection.y = 0;
        }
        else
        {
            swipeDirection.x = 0;
        }

        // Normalizing makes the result unit length however long the swipe was; a zero input stays
        // zero.
        return swipeDirection.normalized;
    }

    private Vector3 ScreenToGroundWorldPos(Vector2 screenPos)
    {
        Ray ray = GameManager.gameCamera.cachedCamera.ScreenPointToRay((Vector3)screenPos);

        RaycastHit[] hitInfo = Physics.RaycastAll(ray);
        for (int i = 0; i < hitInfo.Length; i++)
        {
            if (hitInfo[i].collider.CompareTag("Ground"))
            {
                Vector3 worldPos = hitInfo[i].point;
                worldPos.y = 0;
                return worldPos;
            }
        }

        return Vector3.zero;
    }
}
