using System.Linq;
using UnityEngine;


//Idea = solution math for triangle with three known sides
//and geometric solving for angle just by using target angle and distance

public class Necklace2DIK : MonoBehaviour
{
	/// <summary>
	/// All three transforms must be assigned. While any is null, Reset and LateUpdate do nothing.
	/// </summary>
	public Transform LeftTransform;
	public Transform RightTransform;
	public Transform BottomTransform;

	//leg vectors and lengths from transforms 
	Vector3 leftLeg, rightLeg;
	float leftLength, rightLength;
	float maxLength;

	//positions for matching updates
	Vector3 leftPosition, rightPosition;
	float leftAngle, rightAngle;
	Vector3 toTargetW;
	float toTargetAngle;

	void Start()
	{
		Reset();
	}

	/// <summary>
	/// Captures the rest pose. The leg lengths taken here stay fixed until Reset runs again, and
	/// each leg points from its top end to BottomTransform.
	/// </summary>
	public void Reset()
	{
		if (LeftTransform == null ||
			RightTransform == null ||
			BottomTransform == null)
		{
			return;
		}

		leftLeg = BottomTransform.position - LeftTransform.position;
		rightLeg = BottomTransform.position - RightTransform.position;

		//get target angles
		float lTargetAngle = Mathf.Atan2(leftLeg.y, leftLeg.x) * Mathf.Rad2Deg;
		float rTargetAngle = Mathf.Atan2(rightLeg.y, rightLeg.x) * Mathf.Rad2Deg;

		//reset rot to target
		LeftTransform.rotation = Quaternion.Euler(0f, 0f, lTargetAngle);
		RightTransform.rotation = Quaternion.Euler(0f, 0f, rTargetAngle);

		//get longest distance to reach in total - useful for loosing clamping
		leftLength = leftLeg.magnitude;
		rightLength = rightLeg.magnitude;
		// This is the farthest the two ends can be apart. For example, legs of 3 and 4 give 7.
		maxLength = leftLength + rightLength;

		//save positions
		leftPosition = LeftTransform.position;
		rightPosition = RightTransform.position;
	}

	void LateUpdate()
	{
		if (LeftTransform == null ||
			RightTransform == null ||
			BottomTransform == null)
		{
			return;
		}

		bool updated = false;

		Vector3 left = LeftTransform.position;
		Vector3 right = RightTransform.position;

		//if any move, then update target angle and check whether leg is too long
		if (leftPosition != left)
		{
			leftPosition = left;
			rightPosition = right;

			toTargetW = left - right;

			// Pulls the moved end back onto the circle of radius maxLength around the other end,
			// so the triangle can still close.
			if (toTargetW.magnitude > maxLength)
			{
				toTargetW = toTargetW.normalized * maxLength;
				LeftTransform.position = right + toTargetW;
			}

			toTargetAngle = Mathf.Atan2(toTargetW.y, toTargetW.x) * Mathf.Rad2Deg;

			updated = true;
		}
		else if (rightPosition != right)
		{
			leftPosition = left;
			rightPosition = right;

			toTargetW = right - left;

			if (toTargetW.magnitude > maxLength)
			{
				toTargetW = toTargetW.normalized * maxLength;
				right = left + toTargetW;
				RightTransform.position = right;
				rightPosition = right;
			}

			// The angle is always measured from right to left, whichever end moved, so both legs
			// share one reference direction.
			toTargetW = left - right;
			toTargetAngle = Mathf.Atan2(toTargetW.y, toTargetW.x) * Mathf.Rad2Deg;

			updated = true;
		}

		if (updated)
		{
			//c2 = a2+b2-2ab*cos(C)
			//C = arccos[(c2-a2-b2)/-2ab]

			//solve left angle using these, then rotate it by the atan2 angle
			float num = rightLeg.sqrMagnitude - toTargetW.sqrMagnitude - leftLeg.sqrMagnitude;
			float denom = 2f * toTargetW.magnitude * leftLength;

			float cosAngle = num / denom;

			leftAngle = -Mathf.Acos(cosAngle) * Mathf.Rad2Deg + toTargetAngle;

			//not a number error
			if (!float.IsNaN(leftAngle))
			{
				//apply for left transform
				LeftTransform.rotation = Quaternion.Euler(0f, 0f, leftAngle);

				//bottom has to attach to the end of the left leg
				float radians = leftAngle * Mathf.Deg2Rad;

				float xx = leftLength * Mathf.Cos(radians);
				float yy = leftLength * Mathf.Sin(radians);

				// Places the bottom at the tip of the left leg. A length of 2 at 90 degrees gives
				// an offset of (0, 2, 0).
				BottomTransform.position = LeftTransform.position + new Vector3(xx, yy, 0);
			}

			//solve right angle
			num = toTargetW.sqrMagnitude + rightLeg.sqrMagnitude - leftLeg.sqrMagnitude;
			denom = 2f * toTargetW.magnitude * rightLength;

			cosAngle = num / denom;

			rightAngle = -Mathf.Acos(cosAngle) * Mathf.Rad2Deg + toTargetAngle;

			//not a number error
			if (!float.IsNaN(rightAngle))
			{
				//apply for right transform
				RightTransform.rotation = Quaternion.Euler(0f, 0f, rightAngle);
			}
		}
	}
}
