/*
 * Tilts the object toward the mouse: the pointer's offset from screen centre is normalized to
 * -1..1 on each axis, smoothed over time, scaled by range in degrees and applied on top of the
 * starting local rotation.
 */
using UnityEngine;

public class TiltWindow : MonoBehaviour
{
	public Vector2 range = new Vector2(5f, 3f);
	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start ()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update ()
	{
		Vector3 pos = Input.mousePosition;

		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
		// A factor of 5 times deltaTime moves about 8% of the remaining distance per frame at 60
		// fps (5/60 ≈ 0.083).
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

		// Once settled at the right edge, mRot.x is 1, giving 5° of yaw; at the top edge the pitch
		// is -3°.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}
