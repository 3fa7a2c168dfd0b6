using UnityEngine;

/** Represents a wheel that can be rotated and stopped anytime,
 * but returns a value when it stops.
 * Just place this script in a wheel image object and add a collider to it.
 */
 public class Wheel : MonoBehaviour {
    public GameController gameController;

    public float diameter; // Diameter of the wheel, in Unity units.

    /** Public attributes. */
    public float spinForce; // Spin force when pressing anywhere on the screen.
    public float wheelStopSpeed; // Wheel's speed under which it is considered stopped.

    public GameObject columnPrefab; // Column prefab, required to operate the wheel.
    public GameObject columnsParent; // Parent object of all columns. Must be assigned in UI.
    public GameObject spike; // Spike, required to operate the wheel.

    public abstract class SpinValueListener {
        public abstract void SpinValueReceived(int value);
    }

    /********************/
    /** Private values **/
    /********************/

    private static readonly int SLICES = 24;
    /// <summary>
    /// Three columns per slice, so a slice's value is VALUES[column / 3].
    /// </summary>
    private static readonly int COLUMNS = SLICES * 3;

    // The wheel only returns some specific values.
    public static readonly int BANKRUPT_VALUE = -1;
    public static readonly int LOSE_TURN_VALUE = -2;
    public static readonly int FREE_SPIN_VALUE = -3;

    // Score per found letter when the wheel stopped on Free Spin.
    public static readonly int FREE_SPIN_SCORE = 50;

    // This array determines which values are in which slice.
    private static readonly int[] VALUES = new int[] {
        65,
        20,
        30,
        200,
        45,
        Wheel.LOSE_TURN_VALUE,
        100,
        10,
        60,
        20,
        30,
        250,
        Wheel.BANKRUPT_VALUE,
        20,
        30,
        45,
        10,
        Wheel.FREE_SPIN_VALUE,
        20,
        30,
        10,
        90,
        Wheel.BANKRUPT_VALUE,
        150
    };
    /// <summary>
    /// Column ring radius is diameter / 2.04, just inside the wheel's edge.
    /// </summary>
    private static readonly float COLUMNS_RADIUS_FACTOR = 2.04f;

    /* Object variables. */
    private bool newSpin = false;
    private SpinValueListener spinValueListener = null;
    private bool isEnabled;

    // (In case this runs on a device)
    // Used to determine the spin's force when spinning the wheel
    // with just one click, or an immediate click-release.
    private bool mouseDown;
    private Vector2 mouseDownPoint;
    private float mouseDownTime;

    void Awake() {
		//Set wheel scale.
		UtilsUnity.ScaleSpriteRenderer(GetComponent<SpriteRenderer>(), new Vector2(diameter, diameter));
		// Collider size is divided by local scale because BoxCollider size is in local units, so
		// the hit area matches the scaled diameter.
		GetComponent<BoxCollider>().size = new Vector3(diameter / transform.localScale.x, diameter / transform.localScale.y, 0);

		float wheelRotation;
		// A saved game restores the wheel angle so the resumed wheel is where it was; otherwise a
		// random start.
		if (PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE)) {
			wheelRotation = gameController.GetComponent<GameStateIO>().LoadWheelState();
		} else {
            wheelRotation = Random.Range(0.0f, 360.0f);
		}
		gameObject.transform.localRotation = Quaternion.Euler(0, 0, wheelRotation);

		//Create columns.
		float angleRange = 360.0f / COLUMNS;
		float horPos = diameter / Wheel.COLUMNS_RADIUS_FACTOR;
		// Columns are placed against the negative of the wheel rotation because the wheel is
		// already rotated, so they land on the same slice boundaries at any start angle.
		for (int i = COLUMNS - 1; i >= 0; i--) {
			float angle = (- wheelRotation + angleRange / 2 + i * angleRange) * Mathf.PI / 180;

			GameObject column = Object.Instantiate(columnPrefab);
			column.transform.position = new Vector3(Mathf.Sin(angle) * horPos, Mathf.Cos(angle) * horPos, column.transform.position.z);
			UtilsUnity.SetParent(column, columnsParent);

			// Each column is fixed to the wheel's body so it turns with it and knocks against the
			// spike.
			FixedJoint joint = column.AddComponent<FixedJoint>();
			joint.connectedBody = GetComponent<Rigidbody>();
		}
    }

    void FixedUpdate() {
        if (newSpin) {
            // Checked only after SpinCoroutine sets newSpin, so a wheel at rest before a spin
            // reports nothing.
            if (Mathf.Abs(GetComponent<Rigidbody>().angularVelocity.z) < wheelStopSpeed) {
                Transform circle = spike.transform.GetChild(0);
                // Angle in degrees between the spike tip and the vertical, taken from the tip's
                // world position.
                float angle = 180 * Mathf.Acos(circle.position.y / circle.position.magnitude) / Mathf.PI;
				// Integer division: 360 / 72 = 5 degrees per column.
				float offset = 360 / COLUMNS;
                float target = 180 + gameObject.transform.localRotation.eulerAngles.z + offset / 2 + angle;

				// Keeps target within 0..360 so GetColumnFromAngle gives a column from 0 to
				// COLUMNS; 360 itself gives COLUMNS, which the wrap below takes back to 0.
				if (target > 360) {
                    target -= 360;
                } else if (target < 0) {
                    target += 360;
                }

				if (spinValueListener != null) {
					/* Calculate value. */
					int column = GetColumnFromAngle(target);

					// Add 1, due to drawing issues
					column++;
					if (column >= Wheel.COLUMNS) { // Make sure next value is referenced, not the one after that.
						column = 0;
					}
					// Enabled again only when a value is reported, so the wheel cannot be spun
					// twice for one result.
					SetWheelEnabled(true);

					// VALUES.length = SLICES.
					spinValueListener.SpinValueReceived(VALUES[column / 3]);
				}
                newSpin = false;
            }
        }
    }

    void OnMouseDown() {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) { // Click on button, ignore
            return;
        }
        if (isEnabled) {
            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition) - gameObject.transform.position;
            Vector2 clickPoint2 = (Vector2) clickPoint;
            // Presses outside the wheel's circle are ignored, even inside the box collider's
            // corners.
            if (clickPoint2.magnitude < diameter / 2) {
                mouseDown = true;
                mouseDownPoint = clickPoint2;
                mouseDownTime = Time.time;
            }
        }
    }

    void OnMouseUp() {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) { // Click on button, ignore
            return;
        }
        if (isEnabled) {
            Vector3 mouseUpPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition) - gameObject.transform.position;
            Vector2 mouseUpPoint2 = (Vector2) mouseUpPoint;
            if (mouseDown) {
                float timeCurrent = Time.time - mouseDownTime;
                // Power grows with drag length and falls with hold time; a 1 s hold divides by 1.2
                // * 3 = 3.6.
                float power = spinForce * (mouseUpPoint2 - mouseDownPoint).magnitude / (1.2f * (1 + 2 * timeCurrent));
                Spin(power);
                mouseDown = false;
            }
        }
    }

    /** Set object that listens for the spin's given value. */
    public void SetSpinValueListener(SpinValueListener spinValueListener) {
        this.spinValueListener = spinValueListener;
    }

    public SpinValueListener GetSpinValueListener() {
        return spinValueListener;
    }

    /** Spins the wheel, but slowly. */
    public void Spin() {
        Spin(spinForce / 2);
    }

    /** Spins the wheel with the given power. */
    // Called whenever a player clicks on the wheel somewhere to spin it.
    public void Spin(float power) {
        // Change game state to: Waiting for determining the spin's value.
        gameController.SetGameState(GameController.GameState.IDLE);

        // Rotate wheel.
        StartCoroutine(SpinCoroutine(power));
    }
   

    /** Retrieves wheel's rotation, in degrees. From 0 to 360 degrees. */
    public float GetWheelRotation() {
        return gameObject.transform.localRotation.eulerAngles.z;
    }

    /** Wheel shall be disabled when a spin occurs until the action as a result of such spin occurs. */
    public void SetWheelEnabled(bool value) {
        isEnabled = value;
    }

    private System.Collections.IEnumerator SpinCoroutine(float power) {
        // Apply appliedForce half to totalForce left and half to totalForce right, so the wheel doesn't move.
        float appliedForce;
        // Strong drags are capped between 2 and 3 times spinForce; weak ones get a random extra,
        // so even a tap spins the wheel.
        if (power > spinForce) {
            appliedForce = Mathf.Min(power, 3 * spinForce - UnityEngine.Random.Range(0.0f, spinForce));
        } else {
            float randomForce = UnityEngine.Random.Range(0, spinForce);
            if (power < spinForce / 2) {
                appliedForce = spinForce / 2 + power + randomForce / 2;
            } else {
                appliedForce = spinForce / 2 + power + randomForce;
            }
        }

        // Apply force for several frames, so the momentum is proportional to the force applied.
        for (int i = 0; i < 6; i++) {
            // Pushing at the bottom edge gives torque about the wheel centre.
            GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(-appliedForce, 0, 0), new Vector3(0, -diameter / 2, 0));
            yield return new WaitForSeconds(0.1f);
        }
        newSpin = true;
    }

    private int GetColumnFromAngle(float angle) {
        // Truncates angle to a column: 0..<5 degrees is column 0.
        return (int) (COLUMNS * angle / 360);
    }
}
