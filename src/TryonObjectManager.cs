using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sliders run from -1 to 1, with 0 as the neutral pose. Image alpha runs from 0 to 1; brightness,
/// saturation and contrast run from 0 to 2, with 1 as neutral. Percent values from the phone side
/// map onto these ranges through the convert helpers near the end of the class.
/// </summary>
public class TryonObjectManager : MonoBehaviour {

public const string LogTag = "TryonObjectManager";

public string id = null; // for action TryOn, store image id of TryonObject
public Shader imageShader = null; // for tryon-image in Body
public Texture imageTexture = null; // for tryon-image in Body
/// <summary>
/// Garment type code. Config.GetIKOfType turns it into the IK code that decides which lines and
/// marks exist and how LateUpdate draws them, and Config.GetMainType uses it to choose the scale
/// range in InitParamsRange. It defaults to -1.
/// </summary>
public int type = -1;
/// <summary>
/// Shader looked up by this name in Start when imageShader has not been assigned.
/// </summary>
public string defaultShaderName = "Transparent/Cutout/Soft Edge Unlit";


public GameObject objectParent = null;
/// <summary>
/// Root whose transform the whole-object scale, the global rotations and the position act on. Start
/// falls back to this component's own GameObject when it is left null.
/// </summary>
public GameObject tryonObject = null;
/// <summary>
/// Local x and y recorded in Start, or the position loaded by read. Reset and ResetPosition restore
/// only x and y and keep the current z, because this field is a Vector2 and the assignment from
/// localPosition drops z.
/// </summary>
public Vector2 OriginPosition = Vector2.zero;
/// <summary>
/// Local scale and world Euler rotation recorded in Start. The scale slider multiplies OriginScale
/// by a factor, and each global rotation slider sets its axis as an absolute offset from
/// OriginRotation, so slider 0 always returns to these values.
/// </summary>
Vector3 OriginScale = Vector3.one;
Vector3 OriginRotation = Vector3.zero;
public Transform body3 = null; // 腰3
public Transform body2 = null; // 腰2
public Transform body = null; // 腰
public Transform collar = null; // 脖子
public Transform collar_end = null; // 脖子末端
public Transform chestL = null; // 左胸
public Transform chestR = null; // 右胸
public Transform waistL = null; // 左腰
public Transform waistR = null; // 右腰
public Transform natesL = null; // 左臀
public Transform natesR = null; // 右臀
public Transform shoulderL = null; // 左肩
public Transform shoulderR = null; // 右肩
public Transform upperarmL = null; // 左上臂
public Transform upperarmR = null; // 右上臂
public Transform forearmL = null; // 左前臂
public Transform forearmR = null; // 右前臂
public Transform handL = null; // 左手
public Transform handR = null; // 右手
public Transform thighL = null; // 左大腿
public Transform thighR = null; // 右大腿
public Transform crusL = null; // 左小腿
public Transform crusR = null; // 右小腿
public Transform footL = null; // 左脚
public Transform footR = null; // 右脚
public Transform neckupL = null; // 左颈口
public Transform neckupR = null; // 右颈口
/// <summary>
/// Each width origin is the bone's localScale.y read in Start; collar height uses localScale.x
/// instead. A width slider sets that axis to origin times the slider's scale factor, so repeated
/// changes never compound. A value stays 1 when its bone is missing.
/// </summary>
private float neckWidthOriginScale = 1;
private float neckHeightOriginScale = 1;
private float armLWidthOriginScale = 1;
private float armRWidthOriginScale = 1;
private float forearmLWidthOriginScale = 1;
private float forearmRWidthOriginScale = 1;
private float wristLWidthOriginScale = 1;
private float wristRWidthOriginScale = 1;
private float thighLWidthOriginScale = 1;
private float thighRWidthOriginScale = 1;
private float crusLWidthOriginScale = 1;
private float crusRWidthOriginScale = 1;
private float footLWidthOriginScale = 1;
private float footRWidthOriginScale = 1;

/// <summary>
/// Transform of the first Renderer found under tryonObject. Its material carries the shader, the
/// texture, the alpha colour and the ChangeBSC settings.
/// </summary>
public Transform image = null;
/// <summary>
/// Each public value below is the requested setting, and its m-prefixed twin is the last value
/// LateUpdate applied. A difference between the two is the only thing that triggers work in
/// LateUpdate, so writing a public field is how every input path asks for a change.
/// </summary>
public float imageAlphaAmount = 1;
private float mImageAlphaAmount = 1;
public float imageBrightnessAmount = 1;
private float mImageBrightnessAmount = 1;
public float imageSaturationAmount = 1;
private float mImageSaturationAmount = 1;
public float imageContrastAmount = 1;
private float mImageContrastAmount = 1;
/// <summary>
/// Whole-object scale slider. LateUpdate maps it through convertSliderToScale with ScaleLimit, so 0
/// keeps OriginScale, 1 gives ScaleLimit.y times it and -1 gives ScaleLimit.x times it.
/// </summary>
public float scaleSliderValue = 0f;
private float mScaleSliderValue = 0f;
public Vector2 ScaleLimit = new Vector2(0.5f, 2);
/// <summary>
/// Displayed scale relative to OriginScale.x, recomputed every LateUpdate from lossyScale. Length
/// and translation changes are multiplied by it, so one slider step moves bones in proportion to
/// the object's size on screen.
/// </summary>
private float mScaleValue = 1f;
public float rotateZSliderValue = 0f;
private float mRotateZSliderValue = 0f;
/// <summary>
/// Factors convert one slider unit into degrees for rotations, or into world units for the lengths
/// and widths moved by Translate. Example: rotateZFactor 180 makes slider 1 a 180 degree turn, and
/// body3RotateFactor 45 makes a change from 0 to 0.4 rotate body3 by 18 degrees.
/// </summary>
public float rotateZFactor = 180f;
public float rotateYSliderValue = 0f;
private float mRotateYSliderValue = 0f;
public float rotateYFactor = 60f;
public float rotateXSliderValue = 0f;
private float mRotateXSliderValue = 0f;
public float rotateXFactor = 60f;
public float body3RotateSliderValue = 0f;
private float mBody3RotateSliderValue = 0f;
public float body3RotateFactor = 45f;
public float body2RotateSliderValue = 0f;
private float mBody2RotateSliderValue = 0f;
public float body2RotateFactor = 45f;
public float bodyRotateSliderValue = 0f;
private float mBodyRotateSliderValue = 0f;
public float bodyRotateFactor = 45f;
public float body2LengthSliderValue = 0f;
private float mBody2LengthSliderValue = 0f;
public float body2LengthFactor = 0.04f;
public float bodyLengthSliderValue = 0f;
private float mBodyLengthSliderValue = 0f;
public float bodyLengthFactor = 0.04f;
public float neckWidthSliderValue = 0f;
private float mNeckWidthSliderValue = 0f;
/// <summary>
/// Scale-limit vectors hold the minimum and maximum factors for convertSliderToScale. The order of
/// x and y does not matter, because that method takes the smaller and larger of the two.
/// </summary>
public Vector2 neckWidthScaleLimit = new Vector2(0.5f, 2);
public float neckHeightSliderValue = 0f;
private float mNeckHeightSliderValue = 0f;
public Vector2 neckHeightScaleLimit = new Vector2(0.5f, 2);
public float neckRotateSliderValue = 0f;
public float mNeckRotateSliderValue = 0f;
public float neckRotateFactor = 45f;
public float chestWidthSliderValue = 0f;
private float mChestWidthSliderValue = 0f;
public float chestWidthFactor = 0.04f;
public float waistWidthSliderValue = 0f;
private float mWaistWidthSliderValue = 0f;
public float waistWidthFactor = 0.04f;
public float natesWidthSliderValue = 0f;
private float mNatesWidthSliderValue = 0f;
public float natesWidthFactor = 0.04f;
public float shoulderLWidthSliderValue = 0f;
private float mShoulderLWidthSliderValue = 0f;
public float shoulderRWidthSliderValue = 0f;
private float mShoulderRWidthSliderValue = 0f;
public float shoulderWidthFactor = 0.04f;
public float shoulderHeightSliderValue = 0f;
private float mShoulderHeightSliderValue = 0f;
public float shoulderHeightFactor = 0.04f;
public float shoulderLRotateSliderValue = 0f;
private float mShoulderLRotateSliderValue = 0f;
public float shoulderRRotateSliderValue = 0f;
private float mShoulderRRotateSliderValue = 0f;
public float shoulderRotateFactor = 45f;
public float upperarmLRotateSliderValue = 0f;
private float mUpperarmLRotateSliderValue = 0f;
public float upperarmRRotateSliderValue = 0f;
private float mUpperarmRRotateSliderValue = 0f;
public float upperarmRotateFactor = 90f;
public float upperarmLLengthSliderValue = 0f;
private float mUpperarmLLengthSliderValue = 0f;
public float upperarmRLengthSliderValue = 0f;
private float mUpperarmRLengthSliderValue = 0f;
public float upperarmLengthFactor = 0.1f;
public float forearmLLengthSliderValue = 0f;
private float mForearmLLengthSliderValue = 0f;
public float forearmRLengthSliderValue = 0f;
private float mForearmRLengthSliderValue = 0f;
public float forearmLengthFactor = 0.1f;
public float forearmLRotateSliderValue = 0f;
private float mForearmLRotateSliderValue = 0f;
public float forearmRRotateSliderValue = 0f;
private float mForearmRRotateSliderValue = 0f;
public float forearmRotateFactor = 180f;
public float armLWidthSliderValue = 0f;
private float mArmLWidthSliderValue = 0f;
public float armRWidthSliderValue = 0f;
private float mArmRWidthSliderValue = 0f;
public Vector2 armWidthScaleLimit = new Vector2(0.5f, 2);
public float forearmLWidthSliderValue = 0f;
private float mForearmLWidthSliderValue = 0f;
public float forearmRWidthSliderValue = 0f;
private float mForearmRWidthSliderValue = 0f;
public Vector2 forearmWidthScaleLimit = new Vector2(0.5f, 2);
public float wristLWidthSliderValue = 0f;
private float mWristLWidthSliderValue = 0f;
public float wristRWidthSliderValue = 0f;
private float mWristRWidthSliderValue = 0f;
public Vector2 wristWidthScaleLimit = new Vector2(0.5f, 2);
public float thighLWidthSliderValue = 0f;
private float mThighLWidthSliderValue = 0f;
public float thighRWidthSliderValue = 0f;
private float mThighRWidthSliderValue = 0f;
public Vector2 thighWidthScaleLimit = new Vector2(0.5f, 2);
public float crusLWidthSliderValue = 0f;
private float mCrusLWidthSliderValue = 0f;
public float crusRWidthSliderValue = 0f;
private float mCrusRWidthSliderValue = 0f;
public Vector2 crusWidthScaleLimit = new Vector2(0.5f, 2);
public float footLWidthSliderValue = 0f;
private float mFootLWidthSliderValue = 0f;
public float footRWidthSliderValue = 0f;
private float mFootRWidthSliderValue = 0f;
public Vector2 footWidthScaleLimit = new Vector2(0.5f, 2);
public float thighLRotateSliderValue = 0f;
private float mThighLRotateSliderValue = 0f;
public float thighRRotateSliderValue = 0f;
private float mThighRRotateSliderValue = 0f;
public float thighRotateFactor = 45f;
public float thighLLengthSliderValue = 0f;
private float mThighLLengthSliderValue = 0f;
public float thighRLengthSliderValue = 0f;
private float mThighRLengthSliderValue = 0f;
public float thighLengthFactor = 0.1f;
public float crusLRotateSliderValue = 0f;
private float mCrusLRotateSliderValue = 0f;
public float crusRRotateSliderValue = 0f;
private float mCrusRRotateSliderValue = 0f;
public float crusRotateFactor = 120f;
public float crusLLengthSliderValue = 0f;
private float mCrusLLengthSliderValue = 0f;
public float crusRLengthSliderValue = 0f;
private float mCrusRLengthSliderValue = 0f;
public float crusLengthFactor = 0.1f;
public float necklaceWidthSliderValue = 0f;
private float mNecklaceWidthSliderValue = 0f;
public float necklaceWidthFactor = 0.1f;

/// <summary>
/// Depth flags decide whether a limb's root bone sits at the object's z minus 0.1 (true) or plus
/// 0.1 (false). The update*IKDepth methods apply them in every LateUpdate, and the Change*IKDepth
/// methods toggle them.
/// </summary>
public bool ikLeftArmDepthAbove = true;
private bool mIkLeftArmDepthAbove = true;
public bool ikRightArmDepthAbove = true;
private bool mIkRightArmDepthAbove = true;
public bool ikLeftLegDepthAbove = true;
private bool mIkLeftLegDepthAbove = true;
public bool ikRightLegDepthAbove = true;
private bool mIkRightLegDepthAbove = true;

/// <summary>
/// Set at the end of Start. read waits on it so that loaded values are not applied before the bones
/// and origins have been recorded.
/// </summary>
private bool isStarted = false;

/// <summary>
/// True between OpenIK and CloseIK. LateUpdate draws the IK lines, and the finger handlers respond,
/// only while it is set.
/// </summary>
private bool isIKState = false;
/// <summary>
/// Line renderers and bone marks exist only while IK is open, and only for the parts the garment's
/// IK code uses; the rest stay null.
/// </summary>
private LineRenderer BodyLine = null;
private LineRenderer ShoulderLLine = null;
private LineRenderer ShoulderRLine = null;
private LineRenderer ArmLLine = null;
private LineRenderer ArmRLine = null;
private GameObject body3Mark = null;
private GameObject body2Mark = null;
private GameObject bodyMark = null;
private GameObject collarMark = null;
private GameObject upperarmLMark = null;
private GameObject upperarmRMark = null;
private GameObject forearmLMark = null;
private GameObject forearmRMark = null;
private GameObject handLMark = null;
private GameObject handRMark = null;
private LineRenderer LegLLine = null;
private LineRenderer LegRLine = null;
private GameObject thighLMark = null;
private GameObject thighRMark = null;
private GameObject crusLMark = null;
private GameObject crusRMark = null;
private GameObject footLMark = null;
private GameObject footRMark = null;
private LineRenderer NecklaceLine = null;
private GameObject neckupLMark = null;
private GameObject neckupRMark = null;
private GameObject neckbottomMark = null;

/// <summary>
/// Records the origin values that widths, global rotations and positions are measured from, so it
/// must finish before any slider change is meaningful. Each bone is found by exact child name
/// anywhere under tryonObject and may be null; most slider code then skips that bone and only sends
/// the notification.
/// </summary>
public void Start () {
	if (imageShader == null) {
		imageShader = Shader.Find(defaultShaderName);
	}

	if (tryonObject == null) {
		// Falls back to the GameObject this component is on, so the component can also sit on the
		// garment root itself.
		tryonObject = this.gameObject;
	}
	LogUtil.Log(LogTag, "find: " + tryonObject);
	OriginPosition = tryonObject.transform.localPosition;
	LogUtil.Log(LogTag, "find OriginPosition=" + LogUtil.GetVector3Text(OriginPosition));
	OriginScale = tryonObject.transform.localScale;
	LogUtil.Log(LogTag, "find OriginScale=" + LogUtil.GetVector3Text(OriginScale));
	// Rotation is recorded as world Euler angles, which matches the global rotation sliders in
	// LateUpdate; they also read and write the world rotation.
	OriginRotation = tryonObject.transform.rotation.eulerAngles;
	LogUtil.Log(LogTag, "find OriginRotation=" + LogUtil.GetVector3Text(OriginRotation));
	// A garment without a given bone leaves that field null. The later slider blocks for that bone
	// then change nothing but still notify the platform.
	body3 = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "body3");
	LogUtil.Log(LogTag, "find body3: " + body3);
	body2 = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "body2");
	LogUtil.Log(LogTag, "find body2: " + body2);
	body = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "body");
	LogUtil.Log(LogTag, "find body: " + body);
	collar = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "collar");
	LogUtil.Log(LogTag, "find collar: " + collar);
	if (collar != null) {
		// Neck width is the collar's y scale and neck height is its x scale, matching the axes
		// LateUpdate writes for the two neck sliders.
		neckWidthOriginScale = collar.localScale.y;
		neckHeightOriginScale = collar.localScale.x;
	}
	// collar_end anchors the collar mark and supplies the neck direction when that mark is
	// dragged; it has no slider of its own.
	collar_end = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "collar-end");
	LogUtil.Log(LogTag, "find collar_end: " + collar_end);

	chestL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "chest-L");
	LogUtil.Log(LogTag, "find chestL: " + chestL);
	chestR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "chest-R");
	LogUtil.Log(LogTag, "find body: " + body);
	waistL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "waist-L");
	LogUtil.Log(LogTag, "find waistL: " + waistL);
	waistR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "waist-R");
	LogUtil.Log(LogTag, "find waistR: " + waistR);
	natesL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "nates-L");
	LogUtil.Log(LogTag, "find natesL: " + natesL);
	natesR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "nates-R");
	LogUtil.Log(LogTag, "find natesR: " + natesR);
	shoulderL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "shoulder-L");
	LogUtil.Log(LogTag, "find shoulderL: " + shoulderL);
	shoulderR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "shoulder-R");
	LogUtil.Log(LogTag, "find shoulderR: " + shoulderR);
	// Arm, hand, thigh, crus and foot bones record their original y scale here; it is the base for
	// their width sliders.
	upperarmL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "arm_upper-L");
	LogUtil.Log(LogTag, "find upperarmL: " + upperarmL);
	if (upperarmL != null) {
		armLWidthOriginScale = upperarmL.localScale.y;
	}
	upperarmR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "arm_upper-R");
	LogUtil.Log(LogTag, "find upperarmR: " + upperarmR);
	if (upperarmR != null) {
		armRWidthOriginScale = upperarmR.localScale.y;
	}
	forearmL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "arm_front-L");
	LogUtil.Log(LogTag, "find forearmL: " + forearmL);
	if (forearmL != null) {
		forearmLWidthOriginScale = forearmL.localScale.y;
	}
	forearmR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "arm_front-R");
	LogUtil.Log(LogTag, "find forearmR: " + forearmR);
	if (forearmR != null) {
		forearmRWidthOriginScale = forearmR.localScale.y;
	}
	handL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "hand-L");
	LogUtil.Log(LogTag, "find handL: " + handL);
	if (handL != null) {
		wristLWidthOriginScale = handL.localScale.y;
	}
	handR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "hand-R");
	LogUtil.Log(LogTag, "find handR: " + handR);
	if (handR != null) {
		wristRWidthOriginScale = handR.localScale.y;
	}
	// The neckup bones are what the necklace opening slider and the two neck marks move.
	neckupL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "neckup-L");
	LogUtil.Log(LogTag, "find neckupL: " + neckupL);
	neckupR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "neckup-R");
	LogUtil.Log(LogTag, "find neckupR: " + neckupR);

	thighL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "thigh-L");
	LogUtil.Log(LogTag, "find thighL: " + thighL);
	if (thighL != null) {
		thighLWidthOriginScale = thighL.localScale.y;
	}
	thighR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "thigh-R");
	LogUtil.Log(LogTag, "find thighR: " + thighR);
	if (thighR != null) {
		thighRWidthOriginScale = thighR.localScale.y;
	}
	crusL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "crus-L");
	LogUtil.Log(LogTag, "find crusL: " + crusL);
	if (crusL != null) {
		crusLWidthOriginScale = crusL.localScale.y;
	}
	crusR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "crus-R");
	LogUtil.Log(LogTag, "find crusR: " + crusR);
	if (crusR != null) {
		crusRWidthOriginScale = crusR.localScale.y;
	}
	footL = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "foot-L");
	LogUtil.Log(LogTag, "find footL: " + footL);
	if (footL != null) {
		footLWidthOriginScale = footL.localScale.y;
	}
	footR = U3DUtils.FindChildRecursivelyEqualsName(tryonObject.transform, "foot-R");
	LogUtil.Log(LogTag, "find footR: " + footR);
	if (footR != null) {
		footRWidthOriginScale = footR.localScale.y;
	}

	// Expects at least one Renderer under tryonObject; the first one found becomes the image.
	image = tryonObject.GetComponentInChildren<Renderer>().transform;
	LogUtil.Log(LogTag, "find image: " + image);
	image.renderer.material.shader = imageShader;
	image.renderer.material.SetFloat("_Cutoff", 1f);
	if (imageTexture != null) {
		LogUtil.Log(LogTag, "set imageTexture to "+imageTexture);
		image.renderer.material.mainTexture = imageTexture;
	}
	// Makes sure the ChangeBSC component exists on the image before LateUpdate writes brightness,
	// saturation or contrast to it.
	Tools.EnsureImageChangeBSC(image.gameObject);

	// Order matters here. The scale range is set before Reset zeroes the sliders, CloseIK clears
	// any IK objects, the depth updates place the limb roots, and only then does isStarted release
	// any pending read.
	InitParamsRange();

	// reset
	Reset();
	// At startup this mainly hides all eight depth buttons, because no lines or marks exist yet.
	CloseIK();

	// Places the limbs at the z of their current depth flags before the first LateUpdate runs.
	updateLeftArmIKDepth();
	updateRightArmIKDepth();
	updateLeftLegIKDepth();
	updateRightLegIKDepth();

	isStarted = true;
}

/// <summary>
/// The IK lines and marks are created as separate root objects, so they are destroyed here along
/// with the depth buttons being hidden.
/// </summary>
void OnDestroy () {
	LogUtil.Log(LogTag, "OnDestroy...");
	CloseIK();
}

void Update () {
}

/// <summary>
/// Runs each frame in three stages: redraw the IK lines from the mark positions, apply the image
/// amounts, then apply each slider that differs from its m-prefixed copy, finishing with the limb
/// depth updates. Bone rotations and lengths apply only the difference (new value minus last
/// applied) times the factor. Widths, the whole-object scale and the global rotations are instead
/// set absolutely from the origin values.
/// </summary>
void LateUpdate() {
	if (isIKState) {
		// When a mark this IK code needs is missing, the code here throws. The catch logs the
		// exception and lets the image and slider processing below still run this frame.
		try {
			// The IK code for the garment type decides how many points each line gets and which
			// marks those points join.
			int ik = Config.GetIKOfType(type);
			if (BodyLine != null) {
				switch (ik) {
				case Config.IK_Trousers_Long:
				case Config.IK_Trousers_Short:
				case Config.IK_Skirt:
					// Trousers and skirts have no collar or body3 marks, so only body2 to body is
					// drawn.
					BodyLine.SetVertexCount(2);
					BodyLine.SetPosition(0, body2Mark.transform.position);
					BodyLine.SetPosition(1, bodyMark.transform.position);
					break;
				default:
					// Tops and jumpsuits draw the full spine from collar_end through body3 and
					// body2 down to body. Types that created no BodyLine are skipped by the null
					// test above.
					BodyLine.SetVertexCount(4);
					BodyLine.SetPosition(0, collarMark.transform.position);
					BodyLine.SetPosition(1, body3Mark.transform.position);
					BodyLine.SetPosition(2, body2Mark.transform.position);
					BodyLine.SetPosition(3, bodyMark.transform.position);
					break;
				}
			}
			if (ShoulderLLine != null) {
				ShoulderLLine.SetVertexCount(3);
				ShoulderLLine.SetPosition(0, body3Mark.transform.position);
				ShoulderLLine.SetPosition(1, upperarmLMark.transform.position);
				ShoulderLLine.SetPosition(2, body2Mark.transform.position);
			}
			if (ShoulderRLine != null) {
				ShoulderRLine.SetVertexCount(3);
				ShoulderRLine.SetPosition(0, body3Mark.transform.position);
				ShoulderRLine.SetPosition(1, upperarmRMark.transform.position);
				ShoulderRLine.SetPosition(2, body2Mark.transform.position);
			}
			// IK codes not listed in this switch leave the arm line's points as they were.
			if (ArmLLine != null) {
				switch (ik) {
				case Config.IK_Jumpsuits_Longsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Batsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Longsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Batsleeve_Shorttrousers:
				case Config.IK_Sleeve_Long:
				case Config.IK_Sleeve_Bat:
					// Long and bat sleeves have hand marks and draw hand, forearm and upper arm.
					// Short sleeves have no hand marks and start at the forearm.
					ArmLLine.SetVertexCount(3);
					ArmLLine.SetPosition(0, handLMark.transform.position);
					ArmLLine.SetPosition(1, forearmLMark.transform.position);
					ArmLLine.SetPosition(2, upperarmLMark.transform.position);
					break;
				case Config.IK_Jumpsuits_Shortsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Shorttrousers:
				case Config.IK_Sleeve_Short:
					ArmLLine.SetVertexCount(2);
					ArmLLine.SetPosition(0, forearmLMark.transform.position);
					ArmLLine.SetPosition(1, upperarmLMark.transform.position);
					break;
				}
			}
			if (ArmRLine != null) {
				switch (ik) {
				case Config.IK_Jumpsuits_Longsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Batsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Longsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Batsleeve_Shorttrousers:
				case Config.IK_Sleeve_Long:
				case Config.IK_Sleeve_Bat:
					ArmRLine.SetVertexCount(3);
					ArmRLine.SetPosition(0, handRMark.transform.position);
					ArmRLine.SetPosition(1, forearmRMark.transform.position);
					ArmRLine.SetPosition(2, upperarmRMark.transform.position);
					break;
				case Config.IK_Jumpsuits_Shortsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Shorttrousers:
				case Config.IK_Sleeve_Short:
					ArmRLine.SetVertexCount(2);
					ArmRLine.SetPosition(0, forearmRMark.transform.position);
					ArmRLine.SetPosition(1, upperarmRMark.transform.position);
					break;
				}
			}
			if (LegLLine != null) {
				switch (ik) {
				case Config.IK_Trousers_Short:
				case Config.IK_Jumpsuits_Longsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Sleeveless_Shorttrousers:
				case Config.IK_Jumpsuits_Batsleeve_Shorttrousers:
					// Short trousers have no foot marks, so the leg line starts at the lower leg.
					LegLLine.SetVertexCount(3);
					LegLLine.SetPosition(0, crusLMark.transform.position);
					LegLLine.SetPosition(1, thighLMark.transform.position);
					LegLLine.SetPosition(2, bodyMark.transform.position);
					break;
				case Config.IK_Trousers_Long:
				case Config.IK_Jumpsuits_Longsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Sleeveless_Longtrousers:
				case Config.IK_Jumpsuits_Batsleeve_Longtrousers:
					LegLLine.SetVertexCount(4);
					LegLLine.SetPosition(0, footLMark.transform.position);
					LegLLine.SetPosition(1, crusLMark.transform.position);
					LegLLine.SetPosition(2, thighLMark.transform.position);
					LegLLine.SetPosition(3, bodyMark.transform.position);
					break;
				}
			}
			if (LegRLine != null) {
				switch (ik) {
				case Config.IK_Trousers_Short:
				case Config.IK_Jumpsuits_Longsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Shorttrousers:
				case Config.IK_Jumpsuits_Sleeveless_Shorttrousers:
				case Config.IK_Jumpsuits_Batsleeve_Shorttrousers:
					LegRLine.SetVertexCount(3);
					LegRLine.SetPosition(0, crusRMark.transform.position);
					LegRLine.SetPosition(1, thighRMark.transform.position);
					LegRLine.SetPosition(2, bodyMark.transform.position);
					break;
				case Config.IK_Trousers_Long:
				case Config.IK_Jumpsuits_Longsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Shortsleeve_Longtrousers:
				case Config.IK_Jumpsuits_Sleeveless_Longtrousers:
				case Config.IK_Jumpsuits_Batsleeve_Longtrousers:
					LegRLine.SetVertexCount(4);
					LegRLine.SetPosition(0, footRMark.transform.position);
					LegRLine.SetPosition(1, crusRMark.transform.position);
					LegRLine.SetPosition(2, thighRMark.transform.position);
					LegRLine.SetPosition(3, bodyMark.transform.position);
					break;
				}
			}
			// The necklace line runs from the left neck mark, through the bottom mark bound to
			// body, to the right neck mark.
			if (NecklaceLine != null) {
				NecklaceLine.SetVertexCount(3);
				NecklaceLine.SetPosition(0, neckupLMark.transform.position);
				NecklaceLine.SetPosition(1, neckbottomMark.transform.position);
				NecklaceLine.SetPosition(2, neckupRMark.transform.position);
			}
		} catch(System.Exception e) {
			LogUtil.LogException(e);
		}
	}

	// Amounts are clamped in place, so the public field never keeps an out-of-range value and the
	// change test below can settle.
	imageAlphaAmount = Mathf.Clamp(imageAlphaAmount, 0, 1);
	if (mImageAlphaAmount != imageAlphaAmount) {
		mImageAlphaAmount = imageAlphaAmount;
		if (image != null) {
			// Material alpha is the inverse of the amount. Amount 0.3 gives alpha 0.7, and amount
			// 1 gives alpha 0. The notification goes out only when the image exists.
			image.renderer.material.color = new Color(1, 1, 1, 1 - mImageAlphaAmount);
			notifyTryonObjectAttributeChanged("透明度", mImageAlphaAmount);
		}
	}
	imageBrightnessAmount = Mathf.Clamp(imageBrightnessAmount, 0, 2);
	if (mImageBrightnessAmount != imageBrightnessAmount) {
		mImageBrightnessAmount = imageBrightnessAmount;
		if (image != null) {
			// Brightness, saturation and contrast go to ChangeBSC on the image as plain amounts; 1
			// is the value that Reset and ResetImage restore.
			ChangeBSC bsc = Tools.EnsureImageChangeBSC(image.gameObject);
			bsc.brightnessAmount = mImageBrightnessAmount;
			notifyTryonObjectAttributeChanged("亮度", mImageBrightnessAmount);
		}
	}
	imageSaturationAmount = Mathf.Clamp(imageSaturationAmount, 0, 2);
	if (mImageSaturationAmount != imageSaturationAmount) {
		mImageSaturationAmount = imageSaturationAmount;
		if (image != null) {
			ChangeBSC bsc = Tools.EnsureImageChangeBSC(image.gameObject);
			bsc.saturationAmount = mImageSaturationAmount;
			notifyTryonObjectAttributeChanged("饱和度", mImageSaturationAmount);
		}
	}
	imageContrastAmount = Mathf.Clamp(imageContrastAmount, 0, 2);
	if (mImageContrastAmount != imageContrastAmount) {
		mImageContrastAmount = imageContrastAmount;
		if (image != null) {
			ChangeBSC bsc = Tools.EnsureImageChangeBSC(image.gameObject);
			bsc.contrastAmount = mImageContrastAmount;
			notifyTryonObjectAttributeChanged("对比度", mImageContrastAmount);
		}
	}

	// The whole-object scale and the three global rotations run only when tryonObject is set.
	if (tryonObject != null) {
		scaleSliderValue = clampSliderValue(scaleSliderValue);
		if (mScaleSliderValue != scaleSliderValue) {
			mScaleSliderValue = scaleSliderValue;
			// Example with ScaleLimit (0.5, 2): slider 0.5 gives 1 + 0.5 * (2 - 1) = 1.5, and
			// slider -0.5 gives 0.5 + 0.5 * 0.5 = 0.75. localScale becomes OriginScale times that
			// factor, not the current scale times it, so changes never compound.
			mScaleValue = convertSliderToScale(mScaleSliderValue, ScaleLimit);
			tryonObject.transform.localScale = OriginScale * mScaleValue;
			notifyTryonObjectAttributeChanged("缩放", mScaleSliderValue);
		}
		// Recomputed every frame, not only when the scale slider changes, so it also reflects
		// scaling from parents. With OriginScale.x 1 and a world x scale of 2, every length change
		// below is doubled.
		mScaleValue = tryonObject.transform.lossyScale.x/OriginScale.x;

		rotateZSliderValue = clampSliderValue(rotateZSliderValue);
		if (mRotateZSliderValue != rotateZSliderValue) {
			mRotateZSliderValue = rotateZSliderValue;
			// Global rotations are absolute: this axis is measured from OriginRotation, while the
			// other two axes keep their current world values. Example: slider 0.25 with factor 180
			// sets z to OriginRotation.z - 45.
			float angle = mRotateZSliderValue * rotateZFactor;
			Vector3 originAngle = tryonObject.transform.rotation.eulerAngles;
			tryonObject.transform.rotation = Quaternion.Euler(originAngle.x, originAngle.y, OriginRotation.z - angle);
			notifyTryonObjectAttributeChanged("水平旋转", mRotateZSliderValue);
		}
		rotateYSliderValue = clampSliderValue(rotateYSliderValue);
		if (mRotateYSliderValue != rotateYSliderValue) {
			mRotateYSliderValue = rotateYSliderValue;
			float angle = mRotateYSliderValue * rotateYFactor;
			Vector3 originAngle = tryonObject.transform.rotation.eulerAngles;
			tryonObject.transform.rotation = Quaternion.Euler(originAngle.x, OriginRotation.y - angle, originAngle.z);
			notifyTryonObjectAttributeChanged("纵向旋转", mRotateYSliderValue);
		}
		rotateXSliderValue = clampSliderValue(rotateXSliderValue);
		if (mRotateXSliderValue != rotateXSliderValue) {
			mRotateXSliderValue = rotateXSliderValue;
			float angle = mRotateXSliderValue * rotateXFactor;
			Vector3 originAngle = tryonObject.transform.rotation.eulerAngles;
			// X rotation adds the angle while Y and Z subtract it, so the same slider sign turns
			// different axes in different directions.
			tryonObject.transform.rotation = Quaternion.Euler(OriginRotation.x + angle, originAngle.y, originAngle.z);
			notifyTryonObjectAttributeChanged("横向旋转", mRotateXSliderValue);
		}
	}

	// Bone rotations are relative: only the change since the last applied value is rotated, about
	// the bone's local z. Example: a slider moving from 0.2 to 0.6 with factor 45 rotates body3 by
	// 18 degrees, and moving back to 0.2 rotates it by -18.
	body3RotateSliderValue = clampSliderValue(body3RotateSliderValue);
	if (mBody3RotateSliderValue != body3RotateSliderValue) {
		// The difference must be taken before the m-copy is updated; with these two lines swapped
		// the angle would always be zero.
		float angle = (body3RotateSliderValue - mBody3RotateSliderValue) * body3RotateFactor;
		mBody3RotateSliderValue = body3RotateSliderValue;
		if (body3 != null) {
			body3.Rotate(0, 0, angle);
		}
		// The notification is sent even when the bone is missing. The image amounts, by contrast,
		// notify only when the image exists.
		notifyTryonObjectAttributeChanged("弯腰3", mBody3RotateSliderValue);
	}
	// body2 and body rotate in the same relative way as body3, each with its own factor.
	body2RotateSliderValue = clampSliderValue(body2RotateSliderValue);
	if (mBody2RotateSliderValue != body2RotateSliderValue) {
		float angle = (body2RotateSliderValue - mBody2RotateSliderValue) * body2RotateFactor;
		mBody2RotateSliderValue = body2RotateSliderValue;
		if (body2 != null) {
			body2.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("弯腰2", mBody2RotateSliderValue);
	}
	bodyRotateSliderValue = clampSliderValue(bodyRotateSliderValue);
	if (mBodyRotateSliderValue != bodyRotateSliderValue) {
		float angle = (bodyRotateSliderValue - mBodyRotateSliderValue) * bodyRotateFactor;
		mBodyRotateSliderValue = bodyRotateSliderValue;
		if (body != null) {
			body.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("弯腰", mBodyRotateSliderValue);
	}
	body2LengthSliderValue = clampSliderValue(body2LengthSliderValue);
	if (mBody2LengthSliderValue != body2LengthSliderValue) {
		// Waist length moves the bone along world -x by the slider difference times the factor and
		// mScaleValue. Example: 0 to 0.5 with factor 0.04 at scale 1 moves body2 by 0.02 world
		// units along -x.
		float length = (body2LengthSliderValue - mBody2LengthSliderValue) * body2LengthFactor;
		mBody2LengthSliderValue = body2LengthSliderValue;
		length *= mScaleValue;
		if (body2 != null) {
			body2.Translate(-length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("腰长2", mBody2LengthSliderValue);
	}
	bodyLengthSliderValue = clampSliderValue(bodyLengthSliderValue);
	if (mBodyLengthSliderValue != bodyLengthSliderValue) {
		float length = (bodyLengthSliderValue - mBodyLengthSliderValue) * bodyLengthFactor;
		mBodyLengthSliderValue = bodyLengthSliderValue;
		length *= mScaleValue;
		if (body != null) {
			body.Translate(-length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("腰长", mBodyLengthSliderValue);
	}
	neckWidthSliderValue = clampSliderValue(neckWidthSliderValue);
	if (mNeckWidthSliderValue != neckWidthSliderValue) {
		mNeckWidthSliderValue = neckWidthSliderValue;
		// Neck width is absolute: the original y scale times the factor from neckWidthScaleLimit.
		// With the default limits, slider 1 doubles the collar's y scale and slider -1 halves it.
		float width = convertSliderToScale(mNeckWidthSliderValue, neckWidthScaleLimit);
		if (collar != null) {
			collar.localScale = new Vector3(collar.localScale.x, neckWidthOriginScale * width, collar.localScale.z);
		}
		notifyTryonObjectAttributeChanged("颈宽", mNeckWidthSliderValue);
	}
	// Neck height works like neck width but on the collar's x scale, with its own limit vector.
	neckHeightSliderValue = clampSliderValue(neckHeightSliderValue);
	if (mNeckHeightSliderValue != neckHeightSliderValue) {
		mNeckHeightSliderValue = neckHeightSliderValue;
		float width = convertSliderToScale(mNeckHeightSliderValue, neckHeightScaleLimit);
		if (collar != null) {
			collar.localScale = new Vector3(neckHeightOriginScale * width, collar.localScale.y, collar.localScale.z);
		}
		notifyTryonObjectAttributeChanged("颈高", mNeckHeightSliderValue);
	}
	// Neck rotation is relative, like the body rotations. Dragging the collar mark feeds this
	// slider through changeIKRotateSlider.
	neckRotateSliderValue = clampSliderValue(neckRotateSliderValue);
	if (mNeckRotateSliderValue != neckRotateSliderValue) {
		float angle = (neckRotateSliderValue - mNeckRotateSliderValue) * neckRotateFactor;
		mNeckRotateSliderValue = neckRotateSliderValue;
		if (collar != null) {
			collar.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("颈部旋转", mNeckRotateSliderValue);
	}
	// Shoulder width moves each shoulder along its own local x, the left one by +length and the
	// right one by -length, so equal values on the two sliders move the shoulders in mirrored
	// directions.
	shoulderLWidthSliderValue = clampSliderValue(shoulderLWidthSliderValue);
	if (mShoulderLWidthSliderValue != shoulderLWidthSliderValue) {
		float length = (shoulderLWidthSliderValue - mShoulderLWidthSliderValue) * shoulderWidthFactor;
		mShoulderLWidthSliderValue = shoulderLWidthSliderValue;
		length *= mScaleValue;
		if (shoulderL != null) {
			shoulderL.Translate(+length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("左肩宽", mShoulderLWidthSliderValue);
	}
	shoulderRWidthSliderValue = clampSliderValue(shoulderRWidthSliderValue);
	if (mShoulderRWidthSliderValue != shoulderRWidthSliderValue) {
		float length = (shoulderRWidthSliderValue - mShoulderRWidthSliderValue) * shoulderWidthFactor;
		mShoulderRWidthSliderValue = shoulderRWidthSliderValue;
		length *= mScaleValue;
		if (shoulderR != null) {
			shoulderR.Translate(-length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("右肩宽", mShoulderRWidthSliderValue);
	}
	// Shoulder height moves both shoulders along their own local y by the same scaled length.
	shoulderHeightSliderValue = clampSliderValue(shoulderHeightSliderValue);
	if (mShoulderHeightSliderValue != shoulderHeightSliderValue) {
		float length = (shoulderHeightSliderValue - mShoulderHeightSliderValue) * shoulderHeightFactor;
		mShoulderHeightSliderValue = shoulderHeightSliderValue;
		length *= mScaleValue;
		if (shoulderL != null) {
			shoulderL.Translate(0, length, 0);
		}
		if (shoulderR != null) {
			shoulderR.Translate(0, length, 0);
		}
		notifyTryonObjectAttributeChanged("肩高", mShoulderHeightSliderValue);
	}
	shoulderLRotateSliderValue = clampSliderValue(shoulderLRotateSliderValue);
	if (mShoulderLRotateSliderValue != shoulderLRotateSliderValue) {
		float angle = (shoulderLRotateSliderValue - mShoulderLRotateSliderValue) * shoulderRotateFactor;
		mShoulderLRotateSliderValue = shoulderLRotateSliderValue;
		if (shoulderL != null) {
			shoulderL.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("左肩旋转", mShoulderLRotateSliderValue);
	}
	shoulderRRotateSliderValue = clampSliderValue(shoulderRRotateSliderValue);
	if (mShoulderRRotateSliderValue != shoulderRRotateSliderValue) {
		float angle = (shoulderRRotateSliderValue - mShoulderRRotateSliderValue) * shoulderRotateFactor;
		mShoulderRRotateSliderValue = shoulderRRotateSliderValue;
		if (shoulderR != null) {
			// Right-side rotations negate the angle, so one slider value gives mirrored poses on
			// the left and right limbs. changeIKRotateSlider flips its sign per side to match.
			shoulderR.Rotate(0, 0, -angle);
		}
		notifyTryonObjectAttributeChanged("右肩旋转", mShoulderRRotateSliderValue);
	}
	chestWidthSliderValue = clampSliderValue(chestWidthSliderValue);
	if (mChestWidthSliderValue != chestWidthSliderValue) {
		// Chest, waist and nates widths move the paired L and R bones apart or together along
		// their local x by the same scaled length.
		float length = (chestWidthSliderValue - mChestWidthSliderValue) * chestWidthFactor;
		mChestWidthSliderValue = chestWidthSliderValue;
		length *= mScaleValue;
		if (chestL != null) {
			chestL.Translate(+length, 0, 0);
		}
		if (chestR != null) {
			chestR.Translate(-length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("胸围", mChestWidthSliderValue);
	}
	waistWidthSliderValue = clampSliderValue(waistWidthSliderValue);
	if (mWaistWidthSliderValue != waistWidthSliderValue) {
		float length = (waistWidthSliderValue - mWaistWidthSliderValue) * waistWidthFactor;
		mWaistWidthSliderValue = waistWidthSliderValue;
		length *= mScaleValue;
		if (waistL != null) {
			waistL.Translate(+length, 0, 0);
		}
		if (waistR != null) {
			waistR.Translate(-length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("腰围", mWaistWidthSliderValue);
	}
	natesWidthSliderValue = clampSliderValue(natesWidthSliderValue);
	if (mNatesWidthSliderValue != natesWidthSliderValue) {
		float length = (natesWidthSliderValue - mNatesWidthSliderValue) * natesWidthFactor;
		mNatesWidthSliderValue = natesWidthSliderValue;
		length *= mScaleValue;
		if (natesL != null) {
			natesL.Translate(+length, 0, 0);
		}
		if (natesR != null) {
			natesR.Translate(-length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("臀围", mNatesWidthSliderValue);
	}

	// Dragging the forearm mark changes the upper arm rotation slider. With factor 90, slider 1
	// turns the upper arm by 90 degrees from neutral.
	upperarmLRotateSliderValue = clampSliderValue(upperarmLRotateSliderValue);
	if (mUpperarmLRotateSliderValue != upperarmLRotateSliderValue) {
		float angle = (upperarmLRotateSliderValue - mUpperarmLRotateSliderValue) * upperarmRotateFactor;
		mUpperarmLRotateSliderValue = upperarmLRotateSliderValue;
		if (upperarmL != null) {
			upperarmL.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("左臂旋转", mUpperarmLRotateSliderValue);
	}
	upperarmRRotateSliderValue = clampSliderValue(upperarmRRotateSliderValue);
	if (mUpperarmRRotateSliderValue != upperarmRRotateSliderValue) {
		float angle = (upperarmRRotateSliderValue - mUpperarmRRotateSliderValue) * upperarmRotateFactor;
		mUpperarmRRotateSliderValue = upperarmRRotateSliderValue;
		if (upperarmR != null) {
			upperarmR.Rotate(0, 0, -angle);
		}
		notifyTryonObjectAttributeChanged("右臂旋转", mUpperarmRRotateSliderValue);
	}
	upperarmLLengthSliderValue = clampSliderValue(upperarmLLengthSliderValue);
	if (mUpperarmLLengthSliderValue != upperarmLLengthSliderValue) {
		float length = (upperarmLLengthSliderValue - mUpperarmLLengthSliderValue) * upperarmLengthFactor;
		mUpperarmLLengthSliderValue = upperarmLLengthSliderValue;
		length *= mScaleValue;
		// Upper arm length is changed by sliding the forearm bone along the upper arm's local x,
		// so the elbow travels along the bone's direction; both bones must exist.
		if (upperarmL != null && forearmL != null) {
			forearmL.Translate(length, 0, 0, upperarmL);
		}
		notifyTryonObjectAttributeChanged("左上臂长", mUpperarmLLengthSliderValue);
	}
	upperarmRLengthSliderValue = clampSliderValue(upperarmRLengthSliderValue);
	if (mUpperarmRLengthSliderValue != upperarmRLengthSliderValue) {
		float length = (upperarmRLengthSliderValue - mUpperarmRLengthSliderValue) * upperarmLengthFactor;
		mUpperarmRLengthSliderValue = upperarmRLengthSliderValue;
		length *= mScaleValue;
		if (upperarmR != null && forearmR != null) {
			forearmR.Translate(length, 0, 0, upperarmR);
		}
		notifyTryonObjectAttributeChanged("右上臂长", mUpperarmRLengthSliderValue);
	}
	// Forearm rotations use factor 180, the widest limb range; they are fed by dragging the hand
	// marks.
	forearmLRotateSliderValue = clampSliderValue(forearmLRotateSliderValue);
	if (mForearmLRotateSliderValue != forearmLRotateSliderValue) {
		float angle = (forearmLRotateSliderValue - mForearmLRotateSliderValue) * forearmRotateFactor;
		mForearmLRotateSliderValue = forearmLRotateSliderValue;
		if (forearmL != null) {
			forearmL.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("左前臂旋转", mForearmLRotateSliderValue);
	}
	forearmRRotateSliderValue = clampSliderValue(forearmRRotateSliderValue);
	if (mForearmRRotateSliderValue != forearmRRotateSliderValue) {
		float angle = (forearmRRotateSliderValue - mForearmRRotateSliderValue) * forearmRotateFactor;
		mForearmRRotateSliderValue = forearmRRotateSliderValue;
		if (forearmR != null) {
			forearmR.Rotate(0, 0, -angle);
		}
		notifyTryonObjectAttributeChanged("右前臂旋转", mForearmRRotateSliderValue);
	}
	forearmLLengthSliderValue = clampSliderValue(forearmLLengthSliderValue);
	if (mForearmLLengthSliderValue != forearmLLengthSliderValue) {
		float length = (forearmLLengthSliderValue - mForearmLLengthSliderValue) * forearmLengthFactor;
		mForearmLLengthSliderValue = forearmLLengthSliderValue;
		length *= mScaleValue;
		// Forearm length moves the hand along world x rather than along the forearm, so the
		// direction of travel does not rotate with the arm.
		if (handL != null) {
			handL.Translate(length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("左前臂长", mForearmLLengthSliderValue);
	}
	forearmRLengthSliderValue = clampSliderValue(forearmRLengthSliderValue);
	if (mForearmRLengthSliderValue != forearmRLengthSliderValue) {
		float length = (forearmRLengthSliderValue - mForearmRLengthSliderValue) * forearmLengthFactor;
		mForearmRLengthSliderValue = forearmRLengthSliderValue;
		length *= mScaleValue;
		if (handR != null) {
			handR.Translate(length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("右前臂长", mForearmRLengthSliderValue);
	}
	armLWidthSliderValue = clampSliderValue(armLWidthSliderValue);
	if (mArmLWidthSliderValue != armLWidthSliderValue) {
		mArmLWidthSliderValue = armLWidthSliderValue;
		// Example with armWidthScaleLimit (0.5, 2): slider -1 gives 0.5, 0 gives 1 and 1 gives 2
		// times the upper arm's original y scale.
		float width = convertSliderToScale(mArmLWidthSliderValue, armWidthScaleLimit);
		if (upperarmL != null) {
			upperarmL.localScale = new Vector3(upperarmL.localScale.x, armLWidthOriginScale * width, upperarmL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左臂宽", mArmLWidthSliderValue);
	}
	armRWidthSliderValue = clampSliderValue(armRWidthSliderValue);
	if (mArmRWidthSliderValue != armRWidthSliderValue) {
		mArmRWidthSliderValue = armRWidthSliderValue;
		float width = convertSliderToScale(mArmRWidthSliderValue, armWidthScaleLimit);
		if (upperarmR != null) {
			upperarmR.localScale = new Vector3(upperarmR.localScale.x, armRWidthOriginScale * width, upperarmR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右臂宽", mArmRWidthSliderValue);
	}
	// Forearm and wrist widths scale the y axis of the forearm and hand bones from their own
	// origins, each with its own limit vector.
	forearmLWidthSliderValue = clampSliderValue(forearmLWidthSliderValue);
	if (mForearmLWidthSliderValue != forearmLWidthSliderValue) {
		mForearmLWidthSliderValue = forearmLWidthSliderValue;
		float width = convertSliderToScale(mForearmLWidthSliderValue, forearmWidthScaleLimit);
		if (forearmL != null) {
			forearmL.localScale = new Vector3(forearmL.localScale.x, forearmLWidthOriginScale * width, forearmL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左前臂宽", mForearmLWidthSliderValue);
	}
	forearmRWidthSliderValue = clampSliderValue(forearmRWidthSliderValue);
	if (mForearmRWidthSliderValue != forearmRWidthSliderValue) {
		mForearmRWidthSliderValue = forearmRWidthSliderValue;
		float width = convertSliderToScale(mForearmRWidthSliderValue, forearmWidthScaleLimit);
		if (forearmR != null) {
			forearmR.localScale = new Vector3(forearmR.localScale.x, forearmRWidthOriginScale * width, forearmR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右前臂宽", mForearmRWidthSliderValue);
	}
	wristLWidthSliderValue = clampSliderValue(wristLWidthSliderValue);
	if (mWristLWidthSliderValue != wristLWidthSliderValue) {
		mWristLWidthSliderValue = wristLWidthSliderValue;
		float width = convertSliderToScale(mWristLWidthSliderValue, wristWidthScaleLimit);
		if (handL != null) {
			handL.localScale = new Vector3(handL.localScale.x, wristLWidthOriginScale * width, handL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左袖口宽", mWristLWidthSliderValue);
	}
	wristRWidthSliderValue = clampSliderValue(wristRWidthSliderValue);
	if (mWristRWidthSliderValue != wristRWidthSliderValue) {
		mWristRWidthSliderValue = wristRWidthSliderValue;
		float width = convertSliderToScale(mWristRWidthSliderValue, wristWidthScaleLimit);
		if (handR != null) {
			handR.localScale = new Vector3(handR.localScale.x, wristRWidthOriginScale * width, handR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右袖口宽", mWristRWidthSliderValue);
	}
	// Thigh, crus and foot widths follow the same absolute y-scale rule as the arm widths.
	thighLWidthSliderValue = clampSliderValue(thighLWidthSliderValue);
	if (mThighLWidthSliderValue != thighLWidthSliderValue) {
		mThighLWidthSliderValue = thighLWidthSliderValue;
		float width = convertSliderToScale(mThighLWidthSliderValue, thighWidthScaleLimit);
		if (thighL != null) {
			thighL.localScale = new Vector3(thighL.localScale.x, thighLWidthOriginScale * width, thighL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左腿宽", mThighLWidthSliderValue);
	}
	thighRWidthSliderValue = clampSliderValue(thighRWidthSliderValue);
	if (mThighRWidthSliderValue != thighRWidthSliderValue) {
		mThighRWidthSliderValue = thighRWidthSliderValue;
		float width = convertSliderToScale(mThighRWidthSliderValue, thighWidthScaleLimit);
		if (thighR != null) {
			thighR.localScale = new Vector3(thighR.localScale.x, thighRWidthOriginScale * width, thighR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右腿宽", mThighRWidthSliderValue);
	}
	crusLWidthSliderValue = clampSliderValue(crusLWidthSliderValue);
	if (mCrusLWidthSliderValue != crusLWidthSliderValue) {
		mCrusLWidthSliderValue = crusLWidthSliderValue;
		float width = convertSliderToScale(mCrusLWidthSliderValue, crusWidthScaleLimit);
		if (crusL != null) {
			crusL.localScale = new Vector3(crusL.localScale.x, crusLWidthOriginScale * width, crusL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左小腿宽", mCrusLWidthSliderValue);
	}
	crusRWidthSliderValue = clampSliderValue(crusRWidthSliderValue);
	if (mCrusRWidthSliderValue != crusRWidthSliderValue) {
		mCrusRWidthSliderValue = crusRWidthSliderValue;
		float width = convertSliderToScale(mCrusRWidthSliderValue, crusWidthScaleLimit);
		if (crusR != null) {
			crusR.localScale = new Vector3(crusR.localScale.x, crusRWidthOriginScale * width, crusR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右小腿宽", mCrusRWidthSliderValue);
	}
	footLWidthSliderValue = clampSliderValue(footLWidthSliderValue);
	if (mFootLWidthSliderValue != footLWidthSliderValue) {
		mFootLWidthSliderValue = footLWidthSliderValue;
		float width = convertSliderToScale(mFootLWidthSliderValue, footWidthScaleLimit);
		if (footL != null) {
			footL.localScale = new Vector3(footL.localScale.x, footLWidthOriginScale * width, footL.localScale.z);
		}
		notifyTryonObjectAttributeChanged("左裤脚宽", mFootLWidthSliderValue);
	}
	footRWidthSliderValue = clampSliderValue(footRWidthSliderValue);
	if (mFootRWidthSliderValue != footRWidthSliderValue) {
		mFootRWidthSliderValue = footRWidthSliderValue;
		float width = convertSliderToScale(mFootRWidthSliderValue, footWidthScaleLimit);
		if (footR != null) {
			footR.localScale = new Vector3(footR.localScale.x, footRWidthOriginScale * width, footR.localScale.z);
		}
		notifyTryonObjectAttributeChanged("右裤脚宽", mFootRWidthSliderValue);
	}
	// Thigh rotations turn the left side by +angle and the right side by -angle about local z;
	// dragging the crus marks feeds them.
	thighLRotateSliderValue = clampSliderValue(thighLRotateSliderValue);
	if (mThighLRotateSliderValue != thighLRotateSliderValue) {
		float angle = (thighLRotateSliderValue - mThighLRotateSliderValue) * thighRotateFactor;
		mThighLRotateSliderValue = thighLRotateSliderValue;
		if (thighL != null) {
			thighL.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("左腿旋转", mThighLRotateSliderValue);
	}
	thighRRotateSliderValue = clampSliderValue(thighRRotateSliderValue);
	if (mThighRRotateSliderValue != thighRRotateSliderValue) {
		float angle = (thighRRotateSliderValue - mThighRRotateSliderValue) * thighRotateFactor;
		mThighRRotateSliderValue = thighRRotateSliderValue;
		if (thighR != null) {
			thighR.Rotate(0, 0, -angle);
		}
		notifyTryonObjectAttributeChanged("右腿旋转", mThighRRotateSliderValue);
	}
	thighLLengthSliderValue = clampSliderValue(thighLLengthSliderValue);
	if (mThighLLengthSliderValue != thighLLengthSliderValue) {
		float length = (thighLLengthSliderValue - mThighLLengthSliderValue) * thighLengthFactor;
		mThighLLengthSliderValue = thighLLengthSliderValue;
		length *= mScaleValue;
		if (thighL != null && crusL != null) {
			// Thigh length slides the crus bone along the thigh's local x, in the same way upper
			// arm length moves the forearm.
			crusL.Translate(length, 0, 0, thighL);
		}
		notifyTryonObjectAttributeChanged("左大腿长度", mThighLLengthSliderValue);
	}
	thighRLengthSliderValue = clampSliderValue(thighRLengthSliderValue);
	if (mThighRLengthSliderValue != thighRLengthSliderValue) {
		float length = (thighRLengthSliderValue - mThighRLengthSliderValue) * thighLengthFactor;
		mThighRLengthSliderValue = thighRLengthSliderValue;
		length *= mScaleValue;
		if (thighR != null && crusR != null) {
			crusR.Translate(length, 0, 0, thighR);
		}
		notifyTryonObjectAttributeChanged("右大腿长度", mThighRLengthSliderValue);
	}
	// Crus rotations use factor 120 and are fed by dragging the foot marks.
	crusLRotateSliderValue = clampSliderValue(crusLRotateSliderValue);
	if (mCrusLRotateSliderValue != crusLRotateSliderValue) {
		float angle = (crusLRotateSliderValue - mCrusLRotateSliderValue) * crusRotateFactor;
		mCrusLRotateSliderValue = crusLRotateSliderValue;
		if (crusL != null) {
			crusL.Rotate(0, 0, angle);
		}
		notifyTryonObjectAttributeChanged("左小腿旋转", mCrusLRotateSliderValue);
	}
	crusRRotateSliderValue = clampSliderValue(crusRRotateSliderValue);
	if (mCrusRRotateSliderValue != crusRRotateSliderValue) {
		float angle = (crusRRotateSliderValue - mCrusRRotateSliderValue) * crusRotateFactor;
		mCrusRRotateSliderValue = crusRRotateSliderValue;
		if (crusR != null) {
			crusR.Rotate(0, 0, -angle);
		}
		notifyTryonObjectAttributeChanged("右小腿旋转", mCrusRRotateSliderValue);
	}
	crusLLengthSliderValue = clampSliderValue(crusLLengthSliderValue);
	if (mCrusLLengthSliderValue != crusLLengthSliderValue) {
		float length = (crusLLengthSliderValue - mCrusLLengthSliderValue) * crusLengthFactor;
		mCrusLLengthSliderValue = crusLLengthSliderValue;
		length *= mScaleValue;
		if (footL != null) {
			// Crus length moves the foot along world x, as forearm length does for the hand.
			footL.Translate(length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("左小腿长度", mCrusLLengthSliderValue);
	}
	crusRLengthSliderValue = clampSliderValue(crusRLengthSliderValue);
	if (mCrusRLengthSliderValue != crusRLengthSliderValue) {
		float length = (crusRLengthSliderValue - mCrusRLengthSliderValue) * crusLengthFactor;
		mCrusRLengthSliderValue = crusRLengthSliderValue;
		length *= mScaleValue;
		if (footR != null) {
			footR.Translate(length, 0, 0, Space.World);
		}
		notifyTryonObjectAttributeChanged("右小腿长度", mCrusRLengthSliderValue);
	}

	necklaceWidthSliderValue = clampSliderValue(necklaceWidthSliderValue);
	if (mNecklaceWidthSliderValue != necklaceWidthSliderValue) {
		// The necklace opening moves the two neckup bones along their local x in opposite
		// directions by the scaled length.
		float length = (necklaceWidthSliderValue - mNecklaceWidthSliderValue) * necklaceWidthFactor;
		mNecklaceWidthSliderValue = necklaceWidthSliderValue;
		length *= mScaleValue;
		if (neckupL != null) {
			neckupL.Translate(length, 0, 0);
		}
		if (neckupR != null) {
			neckupR.Translate(-length, 0, 0);
		}
		notifyTryonObjectAttributeChanged("项链开口宽", mNecklaceWidthSliderValue);
	}

	// Limb depths are reapplied every frame. A depth flag set by read or by a Change*IKDepth
	// method therefore takes effect at the end of the next LateUpdate, and any other z change on
	// these four bones is overwritten.
	updateLeftArmIKDepth();
	updateRightArmIKDepth();
	updateLeftLegIKDepth();
	updateRightLegIKDepth();
}

/// <summary>
/// Sends one attribute to the platform as a percent from 0 to 100. The image amounts ignore value
/// and read their field, converting from the field's own range, so brightness 1 on 0..2 reports 50.
/// Every other attribute treats value as a slider, so 0 reports 50 and -1 reports 0. Nothing is
/// sent while PlatformMessageHandler.instance is null.
/// </summary>
void notifyTryonObjectAttributeChanged(string attr, float value) {
	if (PlatformMessageHandler.instance != null) {
		float percentValue = 0;
		switch (attr) {
		case "透明度":
			percentValue = convertAmountToPercent(imageAlphaAmount, 0, 1);
			break;
		case "亮度":
			percentValue = convertAmountToPercent(imageBrightnessAmount, 0, 2);
			break;
		case "饱和度":
			percentValue = convertAmountToPercent(imageSaturationAmount, 0, 2);
			break;
		case "对比度":
			percentValue = convertAmountToPercent(imageContrastAmount, 0, 2);
			break;
		default:
			percentValue = convertSliderToPercent(value);
			break;
		}
		PlatformMessageHandler.instance.CallOnTryonObjectAttributeChanged(attr, percentValue);
	}
}

/// <summary>
/// Lets the platform query one attribute by its name string. The value sent is the public field,
/// which may not yet have been applied by LateUpdate. Unknown names send nothing.
/// </summary>
public void NotifyTryonObjectAttribute(string attr) {
	switch (attr) {
	case "透明度":
		notifyTryonObjectAttributeChanged(attr, imageAlphaAmount);
		break;
	case "亮度":
		notifyTryonObjectAttributeChanged(attr, imageBrightnessAmount);
		break;
	case "饱和度":
		notifyTryonObjectAttributeChanged(attr, imageSaturationAmount);
		break;
	case "对比度":
		notifyTryonObjectAttributeChanged(attr, imageContrastAmount);
		break;
	case "缩放":
		notifyTryonObjectAttributeChanged(attr, scaleSliderValue);
		break;
	case "水平旋转":
		notifyTryonObjectAttributeChanged(attr, rotateZSliderValue);
		break;
	case "纵向旋转":
		notifyTryonObjectAttributeChanged(attr, rotateYSliderValue);
		break;
	case "横向旋转":
		notifyTryonObjectAttributeChanged(attr, rotateXSliderValue);
		break;
	case "弯腰3":
		notifyTryonObjectAttributeChanged(attr, body3RotateSliderValue);
		break;
	case "弯腰2":
		notifyTryonObjectAttributeChanged(attr, body2RotateSliderValue);
		break;
	case "弯腰":
		notifyTryonObjectAttributeChanged(attr, bodyRotateSliderValue);
		break;
	case "腰长2":
		notifyTryonObjectAttributeChanged(attr, body2LengthSliderValue);
		break;
	case "腰长":
		notifyTryonObjectAttributeChanged(attr, bodyLengthSliderValue);
		break;
	case "颈宽":
		notifyTryonObjectAttributeChanged(attr, neckWidthSliderValue);
		break;
	case "颈高":
		notifyTryonObjectAttributeChanged(attr, neckHeightSliderValue);
		break;
	case "颈部旋转":
		notifyTryonObjectAttributeChanged(attr, neckRotateSliderValue);
		break;
	case "左肩宽":
		notifyTryonObjectAttributeChanged(attr, shoulderLWidthSliderValue);
		break;
	case "右肩宽":
		notifyTryonObjectAttributeChanged(attr, shoulderRWidthSliderValue);
		break;
	case "肩高":
		notifyTryonObjectAttributeChanged(attr, shoulderHeightSliderValue);
		break;
	case "左肩旋转":
		notifyTryonObjectAttributeChanged(attr, shoulderLRotateSliderValue);
		break;
	case "右肩旋转":
		notifyTryonObjectAttributeChanged(attr, shoulderRRotateSliderValue);
		break;
	case "胸围":
		notifyTryonObjectAttributeChanged(attr, chestWidthSliderValue);
		break;
	case "腰围":
		notifyTryonObjectAttributeChanged(attr, waistWidthSliderValue);
		break;
	case "臀围":
		notifyTryonObjectAttributeChanged(attr, natesWidthSliderValue);
		break;
	case "左臂宽":
		notifyTryonObjectAttributeChanged(attr, armLWidthSliderValue);
		break;
	case "右臂宽":
		notifyTryonObjectAttributeChanged(attr, armRWidthSliderValue);
		break;
	case "左前臂宽":
		notifyTryonObjectAttributeChanged(attr, forearmLWidthSliderValue);
		break;
	case "右前臂宽":
		notifyTryonObjectAttributeChanged(attr, forearmRWidthSliderValue);
		break;
	case "左袖口宽":
		notifyTryonObjectAttributeChanged(attr, wristLWidthSliderValue);
		break;
	case "右袖口宽":
		notifyTryonObjectAttributeChanged(attr, wristRWidthSliderValue);
		break;
	case "左上臂长":
		notifyTryonObjectAttributeChanged(attr, upperarmLLengthSliderValue);
		break;
	case "右上臂长":
		notifyTryonObjectAttributeChanged(attr, upperarmRLengthSliderValue);
		break;
	case "左臂旋转":
		notifyTryonObjectAttributeChanged(attr, upperarmLRotateSliderValue);
		break;
	case "右臂旋转":
		notifyTryonObjectAttributeChanged(attr, upperarmRRotateSliderValue);
		break;
	case "左前臂长":
		notifyTryonObjectAttributeChanged(attr, forearmLLengthSliderValue);
		break;
	case "右前臂长":
		notifyTryonObjectAttributeChanged(attr, forearmRLengthSliderValue);
		break;
	case "左前臂旋转":
		notifyTryonObjectAttributeChanged(attr, forearmLRotateSliderValue);
		break;
	case "右前臂旋转":
		notifyTryonObjectAttributeChanged(attr, forearmRRotateSliderValue);
		break;
	case "左腿宽":
		notifyTryonObjectAttributeChanged(attr, thighLWidthSliderValue);
		break;
	case "右腿宽":
		notifyTryonObjectAttributeChanged(attr, thighRWidthSliderValue);
		break;
	case "左小腿宽":
		notifyTryonObjectAttributeChanged(attr, crusLWidthSliderValue);
		break;
	case "右小腿宽":
		notifyTryonObjectAttributeChanged(attr, crusRWidthSliderValue);
		break;
	case "左裤脚宽":
		notifyTryonObjectAttributeChanged(attr, footLWidthSliderValue);
		break;
	case "右裤脚宽":
		notifyTryonObjectAttributeChanged(attr, footRWidthSliderValue);
		break;
	case "左腿旋转":
		notifyTryonObjectAttributeChanged(attr, thighLRotateSliderValue);
		break;
	case "右腿旋转":
		notifyTryonObjectAttributeChanged(attr, thighRRotateSliderValue);
		break;
	case "左大腿长度":
		notifyTryonObjectAttributeChanged(attr, thighLLengthSliderValue);
		break;
	case "右大腿长度":
		notifyTryonObjectAttributeChanged(attr, thighRLengthSliderValue);
		break;
	case "左小腿旋转":
		notifyTryonObjectAttributeChanged(attr, crusLRotateSliderValue);
		break;
	case "右小腿旋转":
		notifyTryonObjectAttributeChanged(attr, crusRRotateSliderValue);
		break;
	case "左小腿长度":
		notifyTryonObjectAttributeChanged(attr, crusLLengthSliderValue);
		break;
	case "右小腿长度":
		notifyTryonObjectAttributeChanged(attr, crusRLengthSliderValue);
		break;
	case "项链开口宽":
		notifyTryonObjectAttributeChanged(attr, necklaceWidthSliderValue);
		break;
	}
}

/// <summary>
/// Main types not listed here keep the ScaleLimit already on the field.
/// </summary>
public void InitParamsRange() {
	// Necklaces and ornaments get a wider whole-object scale range, so slider 1 gives 5 and slider
	// -1 gives 0.1. Called from Start before Reset, so the range is set before the first scale is
	// applied.
	switch(Config.GetMainType(type)){
	case Config.Type_Necklace:
	case Config.Type_Ornament:
		ScaleLimit = new Vector2(0.1f, 5);
		break;
	}
}

/// <summary>
/// Restores the position at once but only writes the sliders and image amounts; the bones and
/// material change on the next LateUpdate, where each relative rotation and length is undone by its
/// negative difference. Example: a body3 slider of 0.4 had rotated body3 by 18 degrees, so after
/// Reset that LateUpdate rotates it by -18.
/// </summary>
public void Reset() {
	// Keeps the current z. Needs tryonObject, which Start assigns.
	tryonObject.transform.localPosition = new Vector3(OriginPosition.x, OriginPosition.y, tryonObject.transform.localPosition.z);
	imageBrightnessAmount = 1;
	imageContrastAmount = 1;
	imageSaturationAmount = 1;
	scaleSliderValue = 0;
	rotateZSliderValue = 0;
	rotateYSliderValue = 0;
	rotateXSliderValue = 0;
	body3RotateSliderValue = 0;
	body2RotateSliderValue = 0;
	bodyRotateSliderValue = 0;
	body2LengthSliderValue = 0;
	bodyLengthSliderValue = 0;
	neckWidthSliderValue = 0;
	neckHeightSliderValue = 0;
	neckRotateSliderValue = 0;
	chestWidthSliderValue = 0;
	waistWidthSliderValue = 0;
	natesWidthSliderValue = 0;
	shoulderLWidthSliderValue = 0;
	shoulderRWidthSliderValue = 0;
	shoulderHeightSliderValue = 0;
	shoulderLRotateSliderValue = 0;
	shoulderRRotateSliderValue = 0;
	upperarmLRotateSliderValue = 0;
	upperarmRRotateSliderValue = 0;
	upperarmLLengthSliderValue = 0;
	upperarmRLengthSliderValue = 0;
	forearmLLengthSliderValue = 0;
	forearmRLengthSliderValue = 0;
	forearmLRotateSliderValue = 0;
	forearmRRotateSliderValue = 0;
	armLWidthSliderValue = 0;
	armRWidthSliderValue = 0;
	forearmLWidthSliderValue = 0;
	forearmRWidthSliderValue = 0;
	wristLWidthSliderValue = 0;
	wristRWidthSliderValue = 0;
	thighLWidthSliderValue = 0;
	thighRWidthSliderValue = 0;
	crusLWidthSliderValue = 0;
	crusRWidthSliderValue = 0;
	footLWidthSliderValue = 0;
	footRWidthSliderValue = 0;
	thighLRotateSliderValue = 0;
	thighRRotateSliderValue = 0;
	thighLLengthSliderValue = 0;
	thighRLengthSliderValue = 0;
	crusLRotateSliderValue = 0;
	crusRRotateSliderValue = 0;
	crusLLengthSliderValue = 0;
	crusRLengthSliderValue = 0;
	necklaceWidthSliderValue = 0;
}

/// <summary>
/// Takes effect immediately, unlike the slider resets.
/// </summary>
public void ResetPosition() {
	tryonObject.transform.localPosition = new Vector3(OriginPosition.x, OriginPosition.y, tryonObject.transform.localPosition.z);
}

/// <summary>
/// ResetScale, ResetRotate and ResetImage only write their fields; LateUpdate applies them on the
/// next frame.
/// </summary>
public void ResetScale() {
	scaleSliderValue = 0;
}

public void ResetRotate() {
	rotateZSliderValue = 0;
	rotateYSliderValue = 0;
	rotateXSliderValue = 0;
}

public void ResetImage() {
	imageBrightnessAmount = 1;
	imageContrastAmount = 1;
	imageSaturationAmount = 1;
}

/// <summary>
/// Copies another manager's pose by writing it into a one-entry ModelInfo and reading that entry
/// back. The copy therefore runs through the same staged coroutine as ReadFrom and completes over
/// several frames. A null source is logged and ignored.
/// </summary>
public void CopyFrom(TryonObjectManager other) {
	if (other == null) {
		LogUtil.LogWarning(LogTag, "CopyFrom other is null.");
		return;
	}
	ModelInfo model = new ModelInfo();
	// WriteTo stores into every attribute array at index 0, so those arrays must exist after this
	// call.
	model.makeAttributesArray(1);
	other.WriteTo(model, 0);
	ReadFrom(model, 0);
}

// read from ModelInfo, with lerp
public void ReadFrom(ModelInfo model, int index) {
	// Only starts the coroutine. The fields change over the following frames, so the pose is not
	// applied when this call returns.
	try {
		StartCoroutine(read(model, index));
	}catch(System.Exception e) {
		LogUtil.LogException(e);
	}
}
/// <summary>
/// Applies a saved entry in a fixed order, one group at a time. After setting a group it yields
/// until LateUpdate has copied every value into its m-field, which means the change has been
/// applied. Scale is applied before any length, so that mScaleValue already reflects the loaded
/// size, and the global rotations come before the bone rotations. A null array leaves its field
/// unchanged; index must be in range for every array that is present.
/// </summary>
IEnumerator read(ModelInfo model, int index) {
	float startTime = Time.realtimeSinceStartup;
	LogUtil.Log(LogTag, "read from model start: index=" + index);
	// Waits for Start, which records the origins and bones that the later steps depend on.
	while(!isStarted) {
		yield return new WaitForEndOfFrame();
	}
	float xPos = tryonObject.transform.localPosition.x;
	if (model.xPosition != null) {
		xPos = System.Convert.ToSingle(model.xPosition[index]);
	}
	float yPos = tryonObject.transform.localPosition.y;
	if (model.yPosition != null) {
		yPos = System.Convert.ToSingle(model.yPosition[index]);
	}
	// The position is written directly rather than through a slider, so there is no m-copy to wait
	// on.
	tryonObject.transform.localPosition = new Vector3(xPos, yPos, tryonObject.transform.localPosition.z);
	// A loaded position becomes the new origin, so a later Reset or ResetPosition returns to it
	// rather than to the scene position.
	if (model.xPosition != null || model.yPosition != null) {
		OriginPosition = tryonObject.transform.localPosition;
	}
	// Leaves one frame between placing the object and starting the image and slider changes.
	yield return new WaitForEndOfFrame();

	if (model.imageBrightnessAmount != null) {
		imageBrightnessAmount = System.Convert.ToSingle(model.imageBrightnessAmount[index]);
	}
	if (model.imageContrastAmount != null) {
		imageContrastAmount = System.Convert.ToSingle(model.imageContrastAmount[index]);
	}
	if (model.imageSaturationAmount != null) {
		imageSaturationAmount = System.Convert.ToSingle(model.imageSaturationAmount[index]);
	}
	// These waits always end because LateUpdate clamps each public field before copying it. The
	// m-field therefore becomes equal to the field even when a loaded value is out of range.
	while (mImageAlphaAmount != imageAlphaAmount
		|| mImageBrightnessAmount != imageBrightnessAmount
		|| mImageContrastAmount != imageContrastAmount
		|| mImageSaturationAmount != imageSaturationAmount) {
		yield return new WaitForEndOfFrame();
	}

	if (model.scaleSliderValue != null) {
		scaleSliderValue = System.Convert.ToSingle(model.scaleSliderValue[index]);
	}
	// Scale must finish before any length is applied, because each length change is multiplied by
	// the mScaleValue measured after scaling.
	while (mScaleSliderValue != scaleSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	// The three global rotations are set together and waited on as one group.
	if (model.rotateZSliderValue != null) {
		rotateZSliderValue = System.Convert.ToSingle(model.rotateZSliderValue[index]);
	}
	if (model.rotateYSliderValue != null) {
		rotateYSliderValue = System.Convert.ToSingle(model.rotateYSliderValue[index]);
	}
	if (model.rotateXSliderValue != null) {
		rotateXSliderValue = System.Convert.ToSingle(model.rotateXSliderValue[index]);
	}
	while (mRotateXSliderValue != rotateXSliderValue
		|| mRotateYSliderValue != rotateYSliderValue
		|| mRotateZSliderValue != rotateZSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	// Body rotations and lengths are set and waited on one at a time, so each takes at least one
	// frame.
	if (model.body3RotateSliderValue != null) {
		body3RotateSliderValue = System.Convert.ToSingle(model.body3RotateSliderValue[index]);
	}
	while (mBody3RotateSliderValue != body3RotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.body2RotateSliderValue != null) {
		body2RotateSliderValue = System.Convert.ToSingle(model.body2RotateSliderValue[index]);
	}
	while (mBody2RotateSliderValue != body2RotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.bodyRotateSliderValue != null) {
		bodyRotateSliderValue = System.Convert.ToSingle(model.bodyRotateSliderValue[index]);
	}
	while (mBodyRotateSliderValue != bodyRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.body2LengthSliderValue != null) {
		body2LengthSliderValue = System.Convert.ToSingle(model.body2LengthSliderValue[index]);
	}
	while (mBody2LengthSliderValue != body2LengthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.bodyLengthSliderValue != null) {
		bodyLengthSliderValue = System.Convert.ToSingle(model.bodyLengthSliderValue[index]);
	}
	while (mBodyLengthSliderValue != bodyLengthSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.neckWidthSliderValue != null) {
		neckWidthSliderValue = System.Convert.ToSingle(model.neckWidthSliderValue[index]);
	}
	while (mNeckWidthSliderValue != neckWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.neckHeightSliderValue != null) {
		neckHeightSliderValue = System.Convert.ToSingle(model.neckHeightSliderValue[index]);
	}
	while (mNeckHeightSliderValue != neckHeightSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.neckRotateSliderValue != null) {
		neckRotateSliderValue = System.Convert.ToSingle(model.neckRotateSliderValue[index]);
	}
	while (mNeckRotateSliderValue != neckRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.chestWidthSliderValue != null) {
		chestWidthSliderValue = System.Convert.ToSingle(model.chestWidthSliderValue[index]);
	}
	while (mChestWidthSliderValue != chestWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.waistWidthSliderValue != null) {
		waistWidthSliderValue = System.Convert.ToSingle(model.waistWidthSliderValue[index]);
	}
	while (mWaistWidthSliderValue != waistWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.natesWidthSliderValue != null) {
		natesWidthSliderValue = System.Convert.ToSingle(model.natesWidthSliderValue[index]);
	}
	while (mNatesWidthSliderValue != natesWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	// The left and right members of a pair are set together and waited on together, since they
	// move different bones.
	if (model.shoulderLWidthSliderValue != null) {
		shoulderLWidthSliderValue = System.Convert.ToSingle(model.shoulderLWidthSliderValue[index]);
	}
	if (model.shoulderRWidthSliderValue != null) {
		shoulderRWidthSliderValue = System.Convert.ToSingle(model.shoulderRWidthSliderValue[index]);
	}
	while (mShoulderLWidthSliderValue != shoulderLWidthSliderValue || mShoulderRWidthSliderValue != shoulderRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.shoulderHeightSliderValue != null) {
		shoulderHeightSliderValue = System.Convert.ToSingle(model.shoulderHeightSliderValue[index]);
	}
	while (mShoulderHeightSliderValue != shoulderHeightSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.shoulderLRotateSliderValue != null) {
		shoulderLRotateSliderValue = System.Convert.ToSingle(model.shoulderLRotateSliderValue[index]);
	}
	if (model.shoulderRRotateSliderValue != null) {
		shoulderRRotateSliderValue = System.Convert.ToSingle(model.shoulderRRotateSliderValue[index]);
	}
	while (mShoulderLRotateSliderValue != shoulderLRotateSliderValue || mShoulderRRotateSliderValue != shoulderRRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.upperarmLLenghtSliderValue != null) {
		upperarmLLengthSliderValue = System.Convert.ToSingle(model.upperarmLLenghtSliderValue[index]);
	}
	if (model.upperarmRLenghtSliderValue != null) {
		upperarmRLengthSliderValue = System.Convert.ToSingle(model.upperarmRLenghtSliderValue[index]);
	}
	while (mUpperarmLLengthSliderValue != upperarmLLengthSliderValue || mUpperarmRLengthSliderValue != upperarmRLengthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.upperarmLRotateSliderValue != null) {
		upperarmLRotateSliderValue = System.Convert.ToSingle(model.upperarmLRotateSliderValue[index]);
	}
	if (model.upperarmRRotateSliderValue != null) {
		upperarmRRotateSliderValue = System.Convert.ToSingle(model.upperarmRRotateSliderValue[index]);
	}
	while (mUpperarmLRotateSliderValue != upperarmLRotateSliderValue || mUpperarmRRotateSliderValue != upperarmRRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.forearmLLenghtSliderValue != null) {
		forearmLLengthSliderValue = System.Convert.ToSingle(model.forearmLLenghtSliderValue[index]);
	}
	if (model.forearmRLenghtSliderValue != null) {
		forearmRLengthSliderValue = System.Convert.ToSingle(model.forearmRLenghtSliderValue[index]);
	}
	while (mForearmLLengthSliderValue != forearmLLengthSliderValue || mForearmRLengthSliderValue != forearmRLengthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.forearmLRotateSliderValue != null) {
		forearmLRotateSliderValue = System.Convert.ToSingle(model.forearmLRotateSliderValue[index]);
	}
	if (model.forearmRRotateSliderValue != null) {
		forearmRRotateSliderValue = System.Convert.ToSingle(model.forearmRRotateSliderValue[index]);
	}
	while (mForearmLRotateSliderValue != forearmLRotateSliderValue || mForearmRRotateSliderValue != forearmRRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.armLWidthSliderValue != null) {
		armLWidthSliderValue = System.Convert.ToSingle(model.armLWidthSliderValue[index]);
	}
	if (model.armRWidthSliderValue != null) {
		armRWidthSliderValue = System.Convert.ToSingle(model.armRWidthSliderValue[index]);
	}
	while (mArmLWidthSliderValue != armLWidthSliderValue || mArmRWidthSliderValue != armRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.forearmLWidthSliderValue != null) {
		forearmLWidthSliderValue = System.Convert.ToSingle(model.forearmLWidthSliderValue[index]);
	}
	if (model.forearmRWidthSliderValue != null) {
		forearmRWidthSliderValue = System.Convert.ToSingle(model.forearmRWidthSliderValue[index]);
	}
	while (mForearmLWidthSliderValue != forearmLWidthSliderValue || mForearmRWidthSliderValue != forearmRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.wristLWidthSliderValue != null) {
		wristLWidthSliderValue = System.Convert.ToSingle(model.wristLWidthSliderValue[index]);
	}
	if (model.wristRWidthSliderValue != null) {
		wristRWidthSliderValue = System.Convert.ToSingle(model.wristRWidthSliderValue[index]);
	}
	while (mWristLWidthSliderValue != wristLWidthSliderValue || mWristRWidthSliderValue != wristRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.thighLWidthSliderValue != null) {
		thighLWidthSliderValue = System.Convert.ToSingle(model.thighLWidthSliderValue[index]);
	}
	if (model.thighRWidthSliderValue != null) {
		thighRWidthSliderValue = System.Convert.ToSingle(model.thighRWidthSliderValue[index]);
	}
	while (mThighLWidthSliderValue != thighLWidthSliderValue || mThighRWidthSliderValue != thighRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.crusLWidthSliderValue != null) {
		crusLWidthSliderValue = System.Convert.ToSingle(model.crusLWidthSliderValue[index]);
	}
	if (model.crusRWidthSliderValue != null) {
		crusRWidthSliderValue = System.Convert.ToSingle(model.crusRWidthSliderValue[index]);
	}
	while (mCrusLWidthSliderValue != crusLWidthSliderValue || mCrusRWidthSliderValue != crusRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.footLWidthSliderValue != null) {
		footLWidthSliderValue = System.Convert.ToSingle(model.footLWidthSliderValue[index]);
	}
	if (model.footRWidthSliderValue != null) {
		footRWidthSliderValue = System.Convert.ToSingle(model.footRWidthSliderValue[index]);
	}
	while (mFootLWidthSliderValue != footLWidthSliderValue || mFootRWidthSliderValue != footRWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	if (model.thighLRotateSliderValue != null) {
		thighLRotateSliderValue = System.Convert.ToSingle(model.thighLRotateSliderValue[index]);
	}
	if (model.thighRRotateSliderValue != null) {
		thighRRotateSliderValue = System.Convert.ToSingle(model.thighRRotateSliderValue[index]);
	}
	while (mThighLRotateSliderValue != thighLRotateSliderValue || mThighRRotateSliderValue != thighRRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}
	if (model.crusLRotateSliderValue != null) {
		crusLRotateSliderValue = System.Convert.ToSingle(model.crusLRotateSliderValue[index]);
	}
	if (model.crusRRotateSliderValue != null) {
		crusRRotateSliderValue = System.Convert.ToSingle(model.crusRRotateSliderValue[index]);
	}
	while (mCrusLRotateSliderValue != crusLRotateSliderValue || mCrusRRotateSliderValue != crusRRotateSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	// The necklace opening comes last among the sliders, after all body and limb bones are posed.
	if (model.necklaceWidthSliderValue != null) {
		necklaceWidthSliderValue = System.Convert.ToSingle(model.necklaceWidthSliderValue[index]);
	}
	while (mNecklaceWidthSliderValue != necklaceWidthSliderValue) {
		yield return new WaitForEndOfFrame();
	}

	// The shared left and right flags set both the arm and the leg depth. The per-limb flags, when
	// present, then override them. The new depths are placed by the next LateUpdate.
	if (model.ikLeftDepthAbove != null) {
		ikLeftArmDepthAbove = model.ikLeftDepthAbove[index];
		ikLeftLegDepthAbove = model.ikLeftDepthAbove[index];
	}
	if (model.ikRightDepthAbove != null) {
		ikRightArmDepthAbove = model.ikRightDepthAbove[index];
		ikRightLegDepthAbove = model.ikRightDepthAbove[index];
	}
	if (model.ikLeftArmDepthAbove != null) {
		ikLeftArmDepthAbove = model.ikLeftArmDepthAbove[index];
	}
	if (model.ikRightArmDepthAbove != null) {
		ikRightArmDepthAbove = model.ikRightArmDepthAbove[index];
	}
	if (model.ikLeftLegDepthAbove != null) {
		ikLeftLegDepthAbove = model.ikLeftLegDepthAbove[index];
	}
	if (model.ikRightLegDepthAbove != null) {
		ikRightLegDepthAbove = model.ikRightLegDepthAbove[index];
	}

	// Reports the elapsed real time for the whole staged read, including the frames spent waiting.
	startTime = Time.realtimeSinceStartup - startTime;
	LogUtil.Log(LogTag, "read from model finished: time=" + startTime);
}

// write ModelInfo from TryonObject
public ModelInfo WriteTo(ModelInfo model, int index) {
	// Stores the requested public values; they equal the applied ones once LateUpdate has run.
	// Every array written here must already exist and be long enough for index. The same model is
	// returned, so the call can be chained.
	model.xPosition[index] = tryonObject.transform.localPosition.x;
	model.yPosition[index] = tryonObject.transform.localPosition.y;
	model.imageBrightnessAmount[index] = imageBrightnessAmount;
	model.imageContrastAmount[index] = imageContrastAmount;
	model.imageSaturationAmount[index] = imageSaturationAmount;            
	model.scaleSliderValue[index] = scaleSliderValue;
	model.rotateZSliderValue[index] = rotateZSliderValue;
	model.rotateYSliderValue[index] = rotateYSliderValue;
	model.rotateXSliderValue[index] = rotateXSliderValue;
	model.body3RotateSliderValue[index] = body3RotateSliderValue;
	model.body2RotateSliderValue[index] = body2RotateSliderValue;
	model.bodyRotateSliderValue[index] = bodyRotateSliderValue;
	model.body2LengthSliderValue[index] = body2LengthSliderValue;
	model.bodyLengthSliderValue[index] = bodyLengthSliderValue;
	model.neckWidthSliderValue[index] = neckWidthSliderValue;
	model.neckHeightSliderValue[index] = neckHeightSliderValue;
	model.neckRotateSliderValue[index] = neckRotateSliderValue;
	model.chestWidthSliderValue[index] = chestWidthSliderValue;
	model.waistWidthSliderValue[index] = waistWidthSliderValue;
	model.natesWidthSliderValue[index] = natesWidthSliderValue;
	model.shoulderLWidthSliderValue[index] = shoulderLWidthSliderValue;
	model.shoulderRWidthSliderValue[index] = shoulderRWidthSliderValue;
	model.shoulderHeightSliderValue[index] = shoulderHeightSliderValue;
	model.shoulderLRotateSliderValue[index] = shoulderLRotateSliderValue;
	model.shoulderRRotateSliderValue[index] = shoulderRRotateSliderValue;
	model.upperarmLLenghtSliderValue[index] = upperarmLLengthSliderValue;
	model.upperarmRLenghtSliderValue[index] = upperarmRLengthSliderValue;
	model.upperarmLRotateSliderValue[index] = upperarmLRotateSliderValue;
	model.upperarmRRotateSliderValue[index] = upperarmRRotateSliderValue;
	model.forearmLLenghtSliderValue[index] = forearmLLengthSliderValue;
	model.forearmRLenghtSliderValue[index] = forearmRLengthSliderValue;
	model.forearmLRotateSliderValue[index] = forearmLRotateSliderValue;
	model.forearmRRotateSliderValue[index] = forearmRRotateSliderValue;
	model.armLWidthSliderValue[index] = armLWidthSliderValue;
	model.armRWidthSliderValue[index] = armRWidthSliderValue;
	model.forearmLWidthSliderValue[index] = forearmLWidthSliderValue;
	model.forearmRWidthSliderValue[index] = forearmRWidthSliderValue;
	model.wristLWidthSliderValue[index] = wristLWidthSliderValue;
	model.wristRWidthSliderValue[index] = wristRWidthSliderValue;
	model.thighLWidthSliderValue[index] = thighLWidthSliderValue;
	model.thighRWidthSliderValue[index] = thighRWidthSliderValue;
	model.crusLWidthSliderValue[index] = crusLWidthSliderValue;
	model.crusRWidthSliderValue[index] = crusRWidthSliderValue;
	model.footLWidthSliderValue[index] = footLWidthSliderValue;
	model.footRWidthSliderValue[index] = footRWidthSliderValue;
	model.thighLRotateSliderValue[index] = thighLRotateSliderValue;
	model.thighRRotateSliderValue[index] = thighRRotateSliderValue;
	model.crusLRotateSliderValue[index] = crusLRotateSliderValue;
	model.crusRRotateSliderValue[index] = crusRRotateSliderValue;
	model.necklaceWidthSliderValue[index] = necklaceWidthSliderValue;

	// Only the per-limb depth flags are written. read also accepts the shared left and right flags
	// when a model carries them.
	model.ikLeftArmDepthAbove[index] = ikLeftArmDepthAbove;
	model.ikRightArmDepthAbove[index] = ikRightArmDepthAbove;
	model.ikLeftLegDepthAbove[index] = ikLeftLegDepthAbove;
	model.ikRightLegDepthAbove[index] = ikRightLegDepthAbove;

	return model;
}

//----------------------------IK------------------------------

public void OpenIK() {
	// Creates the IK overlay for the garment's IK code and enables IK mode. Each line and mark is
	// created only when its field is null, so a repeat call reuses existing objects. All depth
	// buttons are hidden first; only the ones relevant to this type are then bound to the upper
	// arm or thigh and shown again. An IK code not listed creates nothing but still sets
	// isIKState. Needs CombineTryonController.instance and its buttons.
	int ik = Config.GetIKOfType(type);
	LogUtil.Log(LogTag, "OpenIK, bones=" + ik);
	// hidden ArmDepth buttons
	CombineTryonController.instance.BtnIKArmDepthUpL.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKArmDepthUpR.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKArmDepthDownL.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKArmDepthDownR.gameObject.SetActive(false);
	// hidden LegDepth buttons
	CombineTryonController.instance.BtnIKLegDepthUpL.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKLegDepthUpR.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKLegDepthDownL.gameObject.SetActive(false);
	CombineTryonController.instance.BtnIKLegDepthDownR.gameObject.SetActive(false);
	// create IK lines and marks
	switch (ik) {
	// Necklaces get only the necklace line and three marks, and no depth buttons.
	case Config.IK_Necklace: {
		if (NecklaceLine == null) {
			NecklaceLine = makeLineRenderer("NecklaceLine");
		}
		if (neckupLMark == null) {
			// The two neck marks can be dragged. The bottom mark is bound to body with its
			// collider off, so it only serves as the middle point of the necklace line and
			// OnFingerDown never selects it.
			neckupLMark = makeBonesMark("neckupLMark", true, neckupL);
		}
		if (neckupRMark == null) {
			neckupRMark = makeBonesMark("neckupRMark", true, neckupR);
		}
		if (neckbottomMark == null) {
			neckbottomMark = makeBonesMark("neckbottomMark", false, body);
		}
		break;
	}
	case Config.IK_Sleeve_Long:
	case Config.IK_Sleeve_Short:
	case Config.IK_Sleeve_Bat:
	case Config.IK_Sleeve_None: {
		if (BodyLine == null) {
			BodyLine = makeLineRenderer("BodyLine");
		}
		if (ShoulderLLine == null) {
			ShoulderLLine = makeLineRenderer("ShoulderLLine");
		}
		if (ShoulderRLine == null) {
			ShoulderRLine = makeLineRenderer("ShoulderRLine");
		}
		// Sleeveless tops have no forearm or hand marks, so no arm lines are drawn.
		if (ik != Config.IK_Sleeve_None) {
			if (ArmLLine == null) {
				ArmLLine = makeLineRenderer("ArmLLine");
			}
			if (ArmRLine == null) {
				ArmRLine = makeLineRenderer("ArmRLine");
			}
		}
		if (body3Mark == null) {
			body3Mark = makeBonesMark("body3Mark", true, body3);
		}
		if (body2Mark == null) {
			body2Mark = makeBonesMark("body2Mark", true, body2);
		}
		if (bodyMark == null) {
			bodyMark = makeBonesMark("bodyMark", true, body);
		}
		if (collarMark == null) {
			// The collar mark follows collar_end, the end of the neck. Dragging it rotates and
			// stretches about collar in dragIKPoint.
			collarMark = makeBonesMark("collarMark", true, collar_end);
		}
		// Only long and bat sleeves get hand marks, matching the three-point arm line in LateUpdate.
		if (ik == Config.IK_Sleeve_Long || ik == Config.IK_Sleeve_Bat) {
			if (handLMark == null) {
				handLMark = makeBonesMark("handLMark", true, handL);
			}
			if (handRMark == null) {
				handRMark = makeBonesMark("handRMark", true, handR);
			}
		}
		if (ik != Config.IK_Sleeve_None) {
			if (forearmLMark == null) {
				forearmLMark = makeBonesMark("forearmLMark", true, forearmL);
			}
			if (forearmRMark == null) {
				forearmRMark = makeBonesMark("forearmRMark", true, forearmR);
			}
		}
		if (upperarmLMark == null) {
			upperarmLMark = makeBonesMark("upperarmLMark", true, upperarmL);
		}
		if (upperarmRMark == null) {
			upperarmRMark = makeBonesMark("upperarmRMark", true, upperarmR);
		}
		// Each arm depth button follows its upper arm with a 0.15 x offset, positive on the left
		// and negative on the right. The binding is reset before bindAround is switched on.
		BindAroundToTarget bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthUpL.gameObject);
		bind.bindTarget = upperarmL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthDownL.gameObject);
		bind.bindTarget = upperarmL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthUpR.gameObject);
		bind.bindTarget = upperarmR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthDownR.gameObject);
		bind.bindTarget = upperarmR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		// Shows either the Up or the Down button for each arm, according to the current depth
		// flag.
		showLeftArmIKButton();
		showRightArmIKButton();
		break;
	}
	// Skirts draw only the line from body2 to body and offer no depth buttons.
	case Config.IK_Skirt: {
		if (BodyLine == null) {
			BodyLine = makeLineRenderer("BodyLine");
		}
		if (body2Mark == null) {
			body2Mark = makeBonesMark("body2Mark", true, body2);
		}
		if (bodyMark == null) {
			bodyMark = makeBonesMark("bodyMark", true, body);
		}
		break;
	}
	case Config.IK_Trousers_Long:
	case Config.IK_Trousers_Short: {
		if (BodyLine == null) {
			BodyLine = makeLineRenderer("BodyLine");
		}
		if (LegLLine == null) {
			LegLLine = makeLineRenderer("LegLLine");
		}
		if (LegRLine == null) {
			LegRLine = makeLineRenderer("LegRLine");
		}
		if (body2Mark == null) {
			body2Mark = makeBonesMark("body2Mark", true, body2);
		}
		if (bodyMark == null) {
			bodyMark = makeBonesMark("bodyMark", true, body);
		}
		if (thighLMark == null) {
			// Thigh marks have their collider off: they are line points only, and OnFingerDown
			// never selects them.
			thighLMark = makeBonesMark("thighLMark", false, thighL);
		}
		if (thighRMark == null) {
			thighRMark = makeBonesMark("thighRMark", false, thighR);
		}
		if (crusLMark == null) {
			crusLMark = makeBonesMark("crusLMark", true, crusL);
		}
		if (crusRMark == null) {
			crusRMark = makeBonesMark("crusRMark", true, crusR);
		}
		// Only long trousers have feet in this group.
		if (ik == Config.IK_Trousers_Long) {
			if (footLMark == null) {
				footLMark = makeBonesMark("footLMark", true, footL);
			}
			if (footRMark == null) {
				footRMark = makeBonesMark("footRMark", true, footR);
			}
		}
		// Leg depth buttons follow the thighs with the same ±0.15 x offsets as the arm buttons.
		BindAroundToTarget bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthUpL.gameObject);
		bind.bindTarget = thighL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthDownL.gameObject);
		bind.bindTarget = thighL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthUpR.gameObject);
		bind.bindTarget = thighR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthDownR.gameObject);
		bind.bindTarget = thighR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		showLeftLegIKButton();
		showRightLegIKButton();
		break;
	}
	case Config.IK_Jumpsuits_Longsleeve_Longtrousers:
	case Config.IK_Jumpsuits_Shortsleeve_Longtrousers:
	case Config.IK_Jumpsuits_Sleeveless_Longtrousers:
	case Config.IK_Jumpsuits_Batsleeve_Longtrousers:
	case Config.IK_Jumpsuits_Longsleeve_Shorttrousers:
	case Config.IK_Jumpsuits_Shortsleeve_Shorttrousers:
	case Config.IK_Jumpsuits_Sleeveless_Shorttrousers:
	case Config.IK_Jumpsuits_Batsleeve_Shorttrousers: {
		// Jumpsuits combine the top and trouser setups, and they show both the arm and the leg
		// depth buttons.
		if (BodyLine == null) {
			BodyLine = makeLineRenderer("BodyLine");
		}
		if (ShoulderLLine == null) {
			ShoulderLLine = makeLineRenderer("ShoulderLLine");
		}
		if (ShoulderRLine == null) {
			ShoulderRLine = makeLineRenderer("ShoulderRLine");
		}
		// Sleeveless jumpsuits have no forearm marks and no arm lines.
		if (ik != Config.IK_Jumpsuits_Sleeveless_Longtrousers
			&& ik != Config.IK_Jumpsuits_Sleeveless_Shorttrousers) {
			if (ArmLLine == null) {
				ArmLLine = makeLineRenderer("ArmLLine");
			}
			if (ArmRLine == null) {
				ArmRLine = makeLineRenderer("ArmRLine");
			}
		}
		if (LegLLine == null) {
			LegLLine = makeLineRenderer("LegLLine");
		}
		if (LegRLine == null) {
			LegRLine = makeLineRenderer("LegRLine");
		}
		if (body3Mark == null) {
			body3Mark = makeBonesMark("body3Mark", true, body3);
		}
		if (body2Mark == null) {
			body2Mark = makeBonesMark("body2Mark", true, body2);
		}
		if (bodyMark == null) {
			bodyMark = makeBonesMark("bodyMark", true, body);
		}
		if (collarMark == null) {
			collarMark = makeBonesMark("collarMark", true, collar_end);
		}
		if (ik == Config.IK_Jumpsuits_Longsleeve_Longtrousers
			|| ik == Config.IK_Jumpsuits_Batsleeve_Longtrousers
			|| ik == Config.IK_Jumpsuits_Longsleeve_Shorttrousers
			|| ik == Config.IK_Jumpsuits_Batsleeve_Shorttrousers) {
			if (handLMark == null) {
				handLMark = makeBonesMark("handLMark", true, handL);
			}
			if (handRMark == null) {
				handRMark = makeBonesMark("handRMark", true, handR);
			}
		}
		if (ik != Config.IK_Jumpsuits_Sleeveless_Longtrousers
			&& ik != Config.IK_Jumpsuits_Sleeveless_Shorttrousers) {
			if (forearmLMark == null) {
				forearmLMark = makeBonesMark("forearmLMark", true, forearmL);
			}
			if (forearmRMark == null) {
				forearmRMark = makeBonesMark("forearmRMark", true, forearmR);
			}
		}
		if (upperarmLMark == null) {
			upperarmLMark = makeBonesMark("upperarmLMark", true, upperarmL);
		}
		if (upperarmRMark == null) {
			upperarmRMark = makeBonesMark("upperarmRMark", true, upperarmR);
		}
		if (thighLMark == null) {
			thighLMark = makeBonesMark("thighLMark", false, thighL);
		}
		if (thighRMark == null) {
			thighRMark = makeBonesMark("thighRMark", false, thighR);
		}
		if (crusLMark == null) {
			crusLMark = makeBonesMark("crusLMark", true, crusL);
		}
		if (crusRMark == null) {
			crusRMark = makeBonesMark("crusRMark", true, crusR);
		}
		// Foot marks only for long trousers, matching the four-point leg lines.
		if (ik >= Config.IK_Jumpsuits_Longsleeve_Longtrousers
			&& ik <= Config.IK_Jumpsuits_Batsleeve_Longtrousers) {
			if (footLMark == null) {
				footLMark = makeBonesMark("footLMark", true, footL);
			}
			if (footRMark == null) {
				footRMark = makeBonesMark("footRMark", true, footR);
			}
		}
		BindAroundToTarget bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthUpL.gameObject);
		bind.bindTarget = upperarmL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthDownL.gameObject);
		bind.bindTarget = upperarmL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthUpR.gameObject);
		bind.bindTarget = upperarmR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKArmDepthDownR.gameObject);
		bind.bindTarget = upperarmR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthUpL.gameObject);
		bind.bindTarget = thighL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthDownL.gameObject);
		bind.bindTarget = thighL;
		bind.positionOffset = new Vector2(0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthUpR.gameObject);
		bind.bindTarget = thighR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		bind = Tools.EnsureBindAroundToTargetComponent(CombineTryonController.instance.BtnIKLegDepthDownR.gameObject);
		bind.bindTarget = thighR;
		bind.positionOffset = new Vector2(-0.15f, 0);
		bind.Reset();
		bind.bindAround = true;
		showLeftArmIKButton();
		showRightArmIKButton();
		showLeftLegIKButton();
		showRightLegIKButton();
		break;
	}
	}
	isIKState = true;
}

public void CloseIK() {
	// Destroys every IK line and mark that exists and hides all depth buttons; it also works when
	// IK was never opened, since each object is null-checked. The fields keep their references.
	// Once Unity has destroyed an object, its overloaded == reports it as null, and that is what
	// lets a later OpenIK recreate it.
	LogUtil.Log(LogTag, "CloseIK...");
	if (BodyLine != null) {
		// Lines are destroyed through their GameObject, because the field holds only the
		// LineRenderer component.
		Object.Destroy(BodyLine.gameObject);
	}
	if (ShoulderLLine != null) {
		Object.Destroy(ShoulderLLine.gameObject);
	}
	if (ShoulderRLine != null) {
		Object.Destroy(ShoulderRLine.gameObject);
	}
	if (ArmLLine != null) {
		Object.Destroy(ArmLLine.gameObject);
	}
	if (ArmRLine != null) {
		Object.Destroy(ArmRLine.gameObject);
	}
	if (body3Mark != null) {
		Object.Destroy(body3Mark);
	}
	if (body2Mark != null) {
		Object.Destroy(body2Mark);
	}
	if (bodyMark != null) {
		Object.Destroy(bodyMark);
	}
	if (collarMark != null) {
		Object.Destroy(collarMark);
	}
	if (handLMark != null) {
		Object.Destroy(handLMark);
	}
	if (handRMark != null) {
		Object.Destroy(handRMark);
	}
	if (forearmLMark != null) {
		Object.Destroy(forearmLMark);
	}
	if (forearmRMark != null) {
		Object.Destroy(forearmRMark);
	}
	if (upperarmLMark != null) {
		Object.Destroy(upperarmLMark);
	}
	if (upperarmRMark != null) {
		Object.Destroy(upperarmRMark);
	}
	if (LegLLine != null) {
		Object.Destroy(LegLLine.gameObject);
	}
	if (LegRLine != null) {
		Object.Destroy(LegRLine.gameObject);
	}
	if (footLMark != null) {
		Object.Destroy(footLMark);
	}
	if (footRMark != null) {
		Object.Destroy(footRMark);
	}
	if (crusLMark != null) {
		Object.Destroy(crusLMark);
	}
	if (crusRMark != null) {
		Object.Destroy(crusRMark);
	}
	if (thighLMark != null) {
		Object.Destroy(thighLMark);
	}
	if (thighRMark != null) {
		Object.Destroy(thighRMark);
	}
	if (NecklaceLine != null) {
		Object.Destroy(NecklaceLine.gameObject);
	}
	if (neckupLMark != null) {
		Object.Destroy(neckupLMark);
	}
	if (neckupRMark != null) {
		Object.Destroy(neckupRMark);
	}
	if (neckbottomMark != null) {
		Object.Destroy(neckbottomMark);
	}
	// hidden ArmDepth buttons
	if (CombineTryonController.instance != null) {
		if (CombineTryonController.instance.BtnIKArmDepthUpL != null) {
			CombineTryonController.instance.BtnIKArmDepthUpL.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKArmDepthUpR != null) {
			CombineTryonController.instance.BtnIKArmDepthUpR.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKArmDepthDownL != null) {
			CombineTryonController.instance.BtnIKArmDepthDownL.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKArmDepthDownR != null) {
			CombineTryonController.instance.BtnIKArmDepthDownR.gameObject.SetActive(false);
		}
		// hidden LegDepth buttons
		if (CombineTryonController.instance.BtnIKLegDepthUpL != null) {
			CombineTryonController.instance.BtnIKLegDepthUpL.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKLegDepthUpR != null) {
			CombineTryonController.instance.BtnIKLegDepthUpR.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKLegDepthDownL != null) {
			CombineTryonController.instance.BtnIKLegDepthDownL.gameObject.SetActive(false);
		}
		if (CombineTryonController.instance.BtnIKLegDepthDownR != null) {
			CombineTryonController.instance.BtnIKLegDepthDownR.gameObject.SetActive(false);
		}
	}

	isIKState = false;
}

// 拖拽时会用到 IK
LineRenderer makeLineRenderer(string name) {
	// Instantiates the LineRenderer prefab from Resources as a root object. It is named after
	// tryonObject, placed at the controller's top-layer depth and put on the UI layer. The caller
	// keeps only its LineRenderer component.
	GameObject prefab = Instantiate(Resources.Load("Prefabs/LineRenderer")) as GameObject;
	prefab.name = tryonObject.name+"_"+name;
	prefab.transform.position = new Vector3(0, 0, CombineTryonController.TopLayerDepth);
	U3DUtils.SetLayerRecursively(prefab.transform, "UI");
	return prefab.GetComponent<LineRenderer>();
}
/// <summary>
/// Creates a mark prefab in the same way as makeLineRenderer. It turns the collider on or off,
/// which decides whether a touch can pick the mark, and binds only the mark's x and y to bindTarget
/// so that it follows that bone on screen.
/// </summary>
GameObject makeBonesMark(string name, bool colliderEnabled, Transform bindTarget) {
	GameObject prefab = Instantiate(Resources.Load("Prefabs/BonesMark")) as GameObject;
	prefab.name = tryonObject.name+"_"+name;
	prefab.transform.position = new Vector3(0, 0, CombineTryonController.TopLayerDepth);
	prefab.collider.enabled = colliderEnabled;
	U3DUtils.SetLayerRecursively(prefab.transform, "UI");
	BindToTarget bind = Tools.EnsureBindToTargetComponent(prefab);
	bind.bindPositionTarget = bindTarget;
	bind.bindXPosition = true;
	bind.bindYPosition = true;
	return prefab;
}

/// <summary>
/// Mark picked on finger down; null when the touch hit nothing draggable. OnFingerMove acts on it
/// until OnFingerUp clears it.
/// </summary>
private GameObject touchedTarget = null;

/// <summary>
/// Only marks created with their collider on are matched; the thigh and neck-bottom marks are
/// absent. If the selection is null and an unused mark field is also null, the match still leaves
/// touchedTarget null.
/// </summary>
public void OnFingerDown(FingerDownEvent e) {
	if (!isIKState) {
		return;
	}
	if (e.Selection == body3Mark) {
		touchedTarget = body3Mark;
	} else if (e.Selection == body2Mark) {
		touchedTarget = body2Mark;
	} else if (e.Selection == bodyMark) {
		touchedTarget = bodyMark;
	} else if (e.Selection == collarMark) {
		touchedTarget = collarMark;
	} else if (e.Selection == upperarmLMark) {
		touchedTarget = upperarmLMark;
	} else if (e.Selection == upperarmRMark) {
		touchedTarget = upperarmRMark;
	} else if (e.Selection == handLMark) {
		touchedTarget = handLMark;
	} else if (e.Selection == handRMark) {
		touchedTarget = handRMark;
	} else if (e.Selection == forearmLMark) {
		touchedTarget = forearmLMark;
	} else if (e.Selection == forearmRMark) {
		touchedTarget = forearmRMark;
	} else if (e.Selection == footLMark) {
		touchedTarget = footLMark;
	} else if (e.Selection == footRMark) {
		touchedTarget = footRMark;
	} else if (e.Selection == crusLMark) {
		touchedTarget = crusLMark;
	} else if (e.Selection == crusRMark) {
		touchedTarget = crusRMark;
	} else if (e.Selection == neckupLMark) {
		touchedTarget = neckupLMark;
	} else if (e.Selection == neckupRMark) {
		touchedTarget = neckupRMark;
	} else {
		touchedTarget = null;
	}
}

/// <summary>
/// Ends the drag. Later moves do nothing until a new finger down picks a mark.
/// </summary>
public void OnFingerUp(FingerUpEvent e) {
	if (!isIKState) {
		return;
	}
	touchedTarget = null;
}
	
/// <summary>
/// Turns a drag on the selected mark into slider changes. Body marks follow the drag direction:
/// horizontal drags rotate, and vertical drags change length for body2 and body. Screen deltas
/// become slider deltas through convertScreenMoveToSlider with the screen width, so a drag across
/// the full width changes a slider by 2. Collar and limb marks go through dragIKPoint instead.
/// </summary>
public void OnFingerMove(FingerMotionEvent e) {
	if (!isIKState) {
		return;
	}
	if (touchedTarget != null) {
		Vector2 screenMove = e.Finger.DeltaPosition;
		Vector2 worldMove = U3DUtils.ScreenToWorldSize(Camera.main, screenMove, 0);
		if (touchedTarget == body3Mark) {
			// body3 has no length slider, so drags on either axis rotate it.
			FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, true);
			switch (d) {
			case FingerGestureEvent.Direction.Left:
			case FingerGestureEvent.Direction.Right:
				body3RotateSliderValue += convertScreenMoveToSlider(screenMove.x, Screen.width);
				break;
			case FingerGestureEvent.Direction.Up:
			case FingerGestureEvent.Direction.Down:
				// Vertical moves are also divided by Screen.width, not by the height.
				body3RotateSliderValue += convertScreenMoveToSlider(screenMove.y, Screen.width);
				break;
			}
		} else if (touchedTarget == body2Mark) {
			FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, true);
			switch (d) {
			case FingerGestureEvent.Direction.Left:
			case FingerGestureEvent.Direction.Right:
				body2RotateSliderValue += convertScreenMoveToSlider(screenMove.x, Screen.width);
				break;
			case FingerGestureEvent.Direction.Up:
			case FingerGestureEvent.Direction.Down:
				body2LengthSliderValue += convertScreenMoveToSlider(screenMove.y, Screen.width);
				break;
			}
		} else if (touchedTarget == bodyMark) {
			FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, true);
			switch (d) {
			case FingerGestureEvent.Direction.Left:
			case FingerGestureEvent.Direction.Right:
				bodyRotateSliderValue += convertScreenMoveToSlider(screenMove.x, Screen.width);
				break;
			case FingerGestureEvent.Direction.Up:
			case FingerGestureEvent.Direction.Down:
				bodyLengthSliderValue += convertScreenMoveToSlider(screenMove.y, Screen.width);
				break;
			}
		} else if (touchedTarget == neckupLMark) {
			// Dragging either neck mark horizontally changes the opening. The right mark
			// subtracts, so moving the two marks in opposite directions changes the opening the
			// same way.
			necklaceWidthSliderValue += convertScreenMoveToSlider(screenMove.x, Screen.width);
		} else if (touchedTarget == neckupRMark) {
			necklaceWidthSliderValue -= convertScreenMoveToSlider(screenMove.x, Screen.width);
		} else {
			// Collar and limb marks use the joint geometry in dragIKPoint rather than screen axes.
			dragIKPoint(e.Finger, touchedTarget);
		}
	}
}

// 使用鼠标进行精细的几何调节
void dragIKPoint(FingerGestures.Finger finger, GameObject touchedTarget) {
	// 转化到 local 坐标系中计算
	Vector3 previousPosition = Camera.main.ScreenToWorldPoint(finger.PreviousPosition);
	// Converts one finger step into a rotation and a length change of the bone above the dragged
	// mark. The rotation is the signed angle between the vectors from the upper joint to the
	// previous and current finger points. The length is how much those vectors' projections onto
	// the bone direction grew. Example: projections of 1.0 and 1.1 on a hand mark give length 0.1,
	// and changeIKLenghtSlider adds 0.5 * 0.1 / 0.1 = 0.5 to the forearm length slider.
	Vector3 currentPosition = Camera.main.ScreenToWorldPoint(finger.Position);
	// The upper point is the joint the mark pivots about, one level up the chain; for the upper
	// arm mark it is shoulderL.
	Vector3 upperPoint = getUpperPoint(touchedTarget);

	// 为了避免带入 z 方向的夹角，将 previousPosition 和 currentPosition 变换到与 local 坐标相同的 z 平面上
	previousPosition = new Vector3(previousPosition.x, previousPosition.y, upperPoint.z);
	currentPosition = new Vector3(currentPosition.x, currentPosition.y, upperPoint.z);
	Vector3 previousVector = previousPosition - upperPoint;
	Vector3 currentVector = currentPosition - upperPoint;

	float angle = U3DUtils.ComputeCrossAngle(previousVector, currentVector);
	// Near-zero angles are skipped, so a pure stretch does not also nudge the rotation slider.
	if (!Mathf.Approximately(angle, 0)) {
		changeIKRotateSlider(touchedTarget, angle);
	}
	
	// similar triangle
	Vector3 directionToChange = getBonesDirection(touchedTarget, upperPoint);
	// Projecting onto the normalized bone direction keeps only the component along the bone. With
	// a zero direction both projections are zero, and no length change follows.
	Vector3 projectPrevious = Vector3.Project(previousVector, directionToChange.normalized);
	Vector3 projectCurrent = Vector3.Project(currentVector, directionToChange.normalized);
	
	float len1 = projectPrevious.magnitude;
	float len2 = projectCurrent.magnitude;
	if (!Mathf.Approximately(len1, len2)) {
		float length = len2 - len1;
		changeIKLenghtSlider(touchedTarget, length);
	}
}

/// <summary>
/// Maps each draggable limb or collar mark to the joint it pivots about, one level up the chain;
/// the hand mark pivots about the forearm, for example. Marks not listed give Vector3.zero. The
/// bones listed must exist.
/// </summary>
Vector3 getUpperPoint(GameObject touchedTarget) {
	if (touchedTarget == collarMark) {
		return collar.position;
	}
	else if (touchedTarget == upperarmLMark) {
		return shoulderL.position;
	}
	else if (touchedTarget == upperarmRMark) {
		return shoulderR.position;
	}
	else if (touchedTarget == forearmLMark) {
		return upperarmL.position;
	}
	else if (touchedTarget == forearmRMark) {
		return upperarmR.position;
	}
	else if (touchedTarget == handLMark) {
		return forearmL.position;
	}
	else if (touchedTarget == handRMark) {
		return forearmR.position;
	}
	else if (touchedTarget == crusLMark) {
		return thighL.position;
	}
	else if (touchedTarget == crusRMark) {
		return thighR.position;
	}
	else if (touchedTarget == footLMark) {
		return crusL.position;
	}
	else if (touchedTarget == footRMark) {
		return crusR.position;
	} 
	else {
		return Vector3.zero;
	}
}

/// <summary>
/// Returns the vector from the upper joint to the bone the mark follows; dragIKPoint measures
/// stretch along this axis. Marks not listed give zero.
/// </summary>
Vector3 getBonesDirection(GameObject touchedTarget, Vector3 upperPoint) {
	if (touchedTarget == collarMark) {
		return collar_end.position - upperPoint;
	}
	else if (touchedTarget == upperarmLMark) {
		return upperarmL.position - upperPoint;
	}
	else if (touchedTarget == upperarmRMark) {
		return upperarmR.position - upperPoint;
	}
	else if (touchedTarget == forearmLMark) {
		return forearmL.position - upperPoint;
	}
	else if (touchedTarget == forearmRMark) {
		return forearmR.position - upperPoint;
	}
	else if (touchedTarget == handLMark) {
		return handL.position - upperPoint;
	}
	else if (touchedTarget == handRMark) {
		return handR.position - upperPoint;
	}
	else if (touchedTarget == crusLMark) {
		return crusL.position - upperPoint;
	}
	else if (touchedTarget == crusRMark) {
		return crusR.position - upperPoint;
	}
	else if (touchedTarget == footLMark) {
		return footL.position - upperPoint;
	}
	else if (touchedTarget == footRMark) {
		return footR.position - upperPoint;
	} 
	else {
		return Vector3.zero;
	}
}

/// <summary>
/// Turns a drag angle into a slider delta for the bone above the mark: delta = angle / factor *
/// 0.5, so LateUpdate turns the bone by half the finger's angle. Signs are opposite for left and
/// right marks, mirroring the negated right-side rotations in LateUpdate. Example: a 10 degree drag
/// on the left upper arm mark with factor 45 adds -0.111 to shoulderLRotateSliderValue.
/// </summary>
void changeIKRotateSlider(GameObject touchedTarget, float angle) {
	float sensitivity = 0.5f;
	LogUtil.Log(LogTag, "changeIKRotateSlider: "+touchedTarget+" angle="+angle+"; sensitivity="+sensitivity);
	if (touchedTarget == collarMark) {
		float delta = -angle / neckRotateFactor * sensitivity;
		neckRotateSliderValue += delta;
	} else if (touchedTarget == upperarmLMark) {
		float delta = -angle / shoulderRotateFactor * sensitivity;
		shoulderLRotateSliderValue += delta;
	} else if (touchedTarget == upperarmRMark) {
		float delta = angle / shoulderRotateFactor * sensitivity;
		shoulderRRotateSliderValue += delta;
	} else if (touchedTarget == forearmLMark) {
		float delta = -angle / upperarmRotateFactor * sensitivity;
		upperarmLRotateSliderValue += delta;
	} else if (touchedTarget == forearmRMark) {
		float delta = angle / upperarmRotateFactor * sensitivity;
		upperarmRRotateSliderValue += delta;
	} else if (touchedTarget == handLMark) {
		float delta = -angle / forearmRotateFactor * sensitivity;
		forearmLRotateSliderValue += delta;
	} else if (touchedTarget == handRMark) {
		float delta = angle / forearmRotateFactor * sensitivity;
		forearmRRotateSliderValue += delta;
	} else if (touchedTarget == crusLMark) {
		float delta = -angle / thighRotateFactor * sensitivity;
		thighLRotateSliderValue += delta;
	} else if (touchedTarget == crusRMark) {
		float delta = angle / thighRotateFactor * sensitivity;
		thighRRotateSliderValue += delta;
	} else if (touchedTarget == footLMark) {
		float delta = -angle / crusRotateFactor * sensitivity;
		crusLRotateSliderValue += delta;
	} else if (touchedTarget == footRMark) {
		float delta = angle / crusRotateFactor * sensitivity;
		crusRRotateSliderValue += delta;
	}
}

/// <summary>
/// Turns a stretch along the bone into a length slider delta of sensitivity * length / factor, so
/// LateUpdate moves the child bone by half the stretch before the mScaleValue multiplier. The
/// collar mark instead adds length / 0.5 to the neck height scale slider. Example: a length of 0.02
/// on the left upper arm mark with shoulderWidthFactor 0.04 adds 0.25 to shoulderLWidthSliderValue.
/// </summary>
void changeIKLenghtSlider(GameObject touchedTarget, float length) {
	float sensitivity = 0.5f;
	LogUtil.Log(LogTag, "changeIKLenghtSlider: "+touchedTarget+" length="+length+"; sensitivity="+sensitivity);
	if (touchedTarget == collarMark) {
		neckHeightSliderValue += length/0.5f;
	} else if (touchedTarget == upperarmLMark) {
		float delta = sensitivity * length / shoulderWidthFactor;
		shoulderLWidthSliderValue += delta;
	} else if (touchedTarget == upperarmRMark) {
		float delta = sensitivity * length / shoulderWidthFactor;
		shoulderRWidthSliderValue += delta;
	} else if (touchedTarget == forearmLMark) {
		float delta = sensitivity * length / upperarmLengthFactor;
		upperarmLLengthSliderValue += delta;
	} else if (touchedTarget == forearmRMark) {
		float delta = sensitivity * length / upperarmLengthFactor;
		upperarmRLengthSliderValue += delta;
	} else if (touchedTarget == handLMark) {
		float delta = sensitivity * length / forearmLengthFactor;
		forearmLLengthSliderValue += delta;
	} else if (touchedTarget == handRMark) {
		float delta = sensitivity * length / forearmLengthFactor;
		forearmRLengthSliderValue += delta;
	} else if (touchedTarget == crusLMark) {
		float delta = sensitivity * length / thighLengthFactor;
		thighLLengthSliderValue += delta;
	} else if (touchedTarget == crusRMark) {
		float delta = sensitivity * length / thighLengthFactor;
		thighRLengthSliderValue += delta;
	} else if (touchedTarget == footLMark) {
		float delta = sensitivity * length / crusLengthFactor;
		crusLLengthSliderValue += delta;
	} else if (touchedTarget == footRMark) {
		float delta = sensitivity * length / crusLengthFactor;
		crusRLengthSliderValue += delta;
	}
}


public void PinchScale(PinchGesture gesture)
{
	// Only the Updated phase changes the scale. The pinch delta is divided by the shorter screen
	// side and multiplied by 2, so a delta of 54 with a short side of 1080 adds 0.1.
	if (gesture.Phase == ContinuousGesturePhase.Started)
	{
	}
	else if (gesture.Phase == ContinuousGesturePhase.Updated)
	{
		if (gesture.Delta == 0) {
			return;
		}
		float len = Mathf.Min(Screen.width, Screen.height);
		scaleSliderValue += convertScreenMoveToSlider(gesture.Delta, len);
	}
	else // Ended or Canceled
	{
	}
}

public void DragScale(Vector2 screenMove) {
	// Uses the x move for a left or right direction and the y move for up or down, each divided by
	// the shorter screen side. Any other direction changes nothing.
	FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, false);
	float len = Mathf.Min(Screen.width, Screen.height);
	switch (d) {
	case FingerGestureEvent.Direction.Left:
	case FingerGestureEvent.Direction.Right:
		scaleSliderValue += convertScreenMoveToSlider(screenMove.x, len);
		break;
	case FingerGestureEvent.Direction.Up:
	case FingerGestureEvent.Direction.Down:
		scaleSliderValue += convertScreenMoveToSlider(screenMove.y, len);
		break;
	}
}

public void DragXYRotate(Vector2 screenMove) {
	// Horizontal drags turn the object about Y and vertical drags about X, each scaled by the
	// shorter screen side.
	FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, false);
	float len = Mathf.Min(Screen.width, Screen.height);
	switch (d) {
	case FingerGestureEvent.Direction.Left:
	case FingerGestureEvent.Direction.Right:
		rotateYSliderValue += convertScreenMoveToSlider(screenMove.x, len);
		break;
	case FingerGestureEvent.Direction.Up:
	case FingerGestureEvent.Direction.Down:
		rotateXSliderValue += convertScreenMoveToSlider(screenMove.y, len);
		break;
	}

}

public void TwistRotate(TwistGesture gesture) {
	// The twist is divided by twice rotateZFactor. With factor 180, a 36 degree twist lowers the
	// slider by 0.1, which LateUpdate turns into 18 degrees.
	if (gesture.Phase == ContinuousGesturePhase.Updated)
	{
		if (gesture.DeltaRotation == 0) {
			return;
		}
		float value = gesture.DeltaRotation / (2*rotateZFactor);
		rotateZSliderValue -= value;
	}
}

public void DragZRotate(Vector2 screenMove) {
	FingerGestureEvent.Direction d = FingerGestureEvent.ComputeMoveDirection(screenMove, false);
	float len = Mathf.Min(Screen.width, Screen.height);
	switch (d) {
	case FingerGestureEvent.Direction.Left:
	case FingerGestureEvent.Direction.Right:
		rotateZSliderValue += convertScreenMoveToSlider(screenMove.x, len);
		break;
	case FingerGestureEvent.Direction.Up:
	case FingerGestureEvent.Direction.Down:
		rotateZSliderValue += convertScreenMoveToSlider(screenMove.y, len);
		break;
	}
}

public void DragZRotate(FingerGestures.Finger finger) {
	// 转化到 local 坐标系中计算
	Vector3 previousPosition = Camera.main.ScreenToWorldPoint(finger.PreviousPosition);
	// Measures the signed angle the finger swept around tryonObject's position and divides it by
	// rotateZFactor, so the slider step makes LateUpdate turn the object by that same angle. A
	// zero angle returns without any change.
	Vector3 currentPosition = Camera.main.ScreenToWorldPoint(finger.Position);
	// On the object's z plane, as in dragIKPoint, so the camera's distance adds no z to the angle.
	previousPosition.z = tryonObject.transform.position.z;
	currentPosition.z = tryonObject.transform.position.z;

	Vector3 previousVector = previousPosition - tryonObject.transform.position;
	Vector3 currentVector = currentPosition - tryonObject.transform.position;
	
	float angle = U3DUtils.ComputeCrossAngle(previousVector, currentVector);
	LogUtil.Log(LogTag, "DragZRotate: angle="+angle);
	if (angle == 0) {
		return;
	}

	float value = angle / rotateZFactor;
	rotateZSliderValue += value;
}

public void ChangeLeftArmIKDepth() {
	// Toggles the flag and swaps the visible button. The limb itself moves on the next LateUpdate.
	ikLeftArmDepthAbove = !ikLeftArmDepthAbove;
	LogUtil.Log(LogTag, "ChangeLeftArmIKDepth to: "+ikLeftArmDepthAbove);
	showLeftArmIKButton();
}
public void ChangeRightArmIKDepth() {
	// Toggles the right arm flag and swaps its buttons; as with the left arm, the bone moves on
	// the next LateUpdate.
	ikRightArmDepthAbove = !ikRightArmDepthAbove;
	LogUtil.Log(LogTag, "ChangeRightArmIKDepth to: "+ikRightArmDepthAbove);
	showRightArmIKButton();
}

public void ChangeLeftLegIKDepth() {
	// Toggles the left leg flag and swaps its buttons; the thigh moves on the next LateUpdate.
	ikLeftLegDepthAbove = !ikLeftLegDepthAbove;
	LogUtil.Log(LogTag, "ChangeLeftLegIKDepth to: "+ikLeftLegDepthAbove);
	showLeftLegIKButton();
}
public void ChangeRightLegIKDepth() {
	ikRightLegDepthAbove = !ikRightLegDepthAbove;
	LogUtil.Log(LogTag, "ChangeRightLegIKDepth to: "+ikRightLegDepthAbove);
	showRightLegIKButton();
}


void showLeftArmIKButton() {
	// While the arm is above, the Down button is shown and Up is hidden; when it is below, the
	// reverse. Both buttons come from CombineTryonController.instance, which must exist.
	if (ikLeftArmDepthAbove) {
		CombineTryonController.instance.BtnIKArmDepthUpL.gameObject.SetActive(false);
		CombineTryonController.instance.BtnIKArmDepthDownL.gameObject.SetActive(true);
	} else {
		CombineTryonController.instance.BtnIKArmDepthUpL.gameObject.SetActive(true);
		CombineTryonController.instance.BtnIKArmDepthDownL.gameObject.SetActive(false);
	}
}

void showRightArmIKButton() {
	// Same button rule as the left arm, for the right arm's pair.
	if (ikRightArmDepthAbove) {
		CombineTryonController.instance.BtnIKArmDepthUpR.gameObject.SetActive(false);
		CombineTryonController.instance.BtnIKArmDepthDownR.gameObject.SetActive(true);
	} else {
		CombineTryonController.instance.BtnIKArmDepthUpR.gameObject.SetActive(true);
		CombineTryonController.instance.BtnIKArmDepthDownR.gameObject.SetActive(false);
	}
}

void showLeftLegIKButton() {
	// Same button rule for the left leg's pair.
	if (ikLeftLegDepthAbove) {
		CombineTryonController.instance.BtnIKLegDepthUpL.gameObject.SetActive(false);
		CombineTryonController.instance.BtnIKLegDepthDownL.gameObject.SetActive(true);
	} else {
		CombineTryonController.instance.BtnIKLegDepthUpL.gameObject.SetActive(true);
		CombineTryonController.instance.BtnIKLegDepthDownL.gameObject.SetActive(false);
	}
}

void showRightLegIKButton() {
	// Same button rule for the right leg's pair.
	if (ikRightLegDepthAbove) {
		CombineTryonController.instance.BtnIKLegDepthUpR.gameObject.SetActive(false);
		CombineTryonController.instance.BtnIKLegDepthDownR.gameObject.SetActive(true);
	} else {
		CombineTryonController.instance.BtnIKLegDepthUpR.gameObject.SetActive(true);
		CombineTryonController.instance.BtnIKLegDepthDownR.gameObject.SetActive(false);
	}
}

void updateLeftArmIKDepth() {
	// Places the upper arm bone at tryonObject's world z minus 0.1 when above, or plus 0.1 when
	// below, keeping its x and y. The m-field records which flag was applied.
	mIkLeftArmDepthAbove = ikLeftArmDepthAbove;
	if (upperarmL != null) {
		if (mIkLeftArmDepthAbove) {
			float z = tryonObject.transform.position.z - 0.1f;
			upperarmL.position = new Vector3(upperarmL.position.x, 
			                                 upperarmL.position.y,
			                                 z);
		} else {
			float z = tryonObject.transform.position.z + 0.1f;
			upperarmL.position = new Vector3(upperarmL.position.x, 
			                                 upperarmL.position.y,
			                                 z);
		}
	}
}

void updateRightArmIKDepth() {
	// Same as the left arm, for upperarmR.
	mIkRightArmDepthAbove = ikRightArmDepthAbove;
	if (upperarmR != null) {
		if (mIkRightArmDepthAbove) {
			float z = tryonObject.transform.position.z - 0.1f;
			upperarmR.position = new Vector3(upperarmR.position.x, 
			                                 upperarmR.position.y,
			                                 z);
		} else {
			float z = tryonObject.transform.position.z + 0.1f;
			upperarmR.position = new Vector3(upperarmR.position.x, 
			                                 upperarmR.position.y,
			                                 z);
		}
	}
}

void updateLeftLegIKDepth() {
	// Same z rule, for thighL.
	mIkLeftLegDepthAbove = ikLeftLegDepthAbove;
	if (thighL != null) {
		if (mIkLeftLegDepthAbove) {
			float z = tryonObject.transform.position.z - 0.1f;
			thighL.position = new Vector3(thighL.position.x, 
			                              thighL.position.y,
			                              z);
		} else {
			float z = tryonObject.transform.position.z + 0.1f;
			thighL.position = new Vector3(thighL.position.x, 
			                              thighL.position.y,
			                              z);
		}
	}
}

void updateRightLegIKDepth() {
	// Same z rule, for thighR.
	mIkRightLegDepthAbove = ikRightLegDepthAbove;
	if (thighR != null) {
		if (mIkRightLegDepthAbove) {
			float z = tryonObject.transform.position.z - 0.1f;
			thighR.position = new Vector3(thighR.position.x, 
			                              thighR.position.y,
			                              z);
		} else {
			float z = tryonObject.transform.position.z + 0.1f;
			thighR.position = new Vector3(thighR.position.x, 
			                              thighR.position.y,
			                              z);
		}
	}
}




/* *****************************************************************************/
// 以下是手机端的操作相关的成员和方法。

/**
 * 设置单个属性，percent in [0,100]
 */
public void SetAttributePercentValue(string attr, float percent){
	// Routes a phone-side percent to the setter for the attribute name string. Each setter clamps
	// and converts, so a value outside 0..100 is pinned to the nearer end. Names not listed are
	// ignored.
	switch(attr){
	case "透明度":SetImageAlphaByPercent(percent);break;
	case "亮度":SetImageBrightnessByPercent(percent);break;
	case "饱和度":SetImageSaturationByPercent(percent);break;
	case "对比度":SetImageContrastByPercent(percent);break;
	case "缩放":SetScalePercentValue(percent);break;
	case "水平旋转":SetRotateZPercentValue(percent);break;
	case "纵向旋转":SetRotateYPercentValue(percent);break;
	case "横向旋转":SetRotateXPercentValue(percent);break;
	case "弯腰3":SetBody3RotatePercentValue(percent);break;
	case "弯腰2":SetBody2RotatePercentValue(percent);break;
	case "弯腰":SetBodyRotatePercentValue(percent);break;
	case "腰长2":SetBody2LengthPercentValue(percent);break;
	case "腰长":SetBodyLengthPercentValue(percent);break;
	case "颈宽":SetNeckWidthPercentValue(percent);break;
	case "颈高":SetNeckHeightPercentValue(percent);break;
	case "颈部旋转":SetNeckRotatePercentValue(percent);break;
	case "左肩宽":SetShoulderLWidthPercentValue(percent);break;
	case "右肩宽":SetShoulderRWidthPercentValue(percent);break;
	case "肩高":SetShoulderHeightPercentValue(percent);break;
	case "左肩旋转":SetShoudlerLRotatePercentValue(percent);break;
	case "右肩旋转":SetShoudlerRRotatePercentValue(percent);break;
	case "胸围":SetChestWidthPercentValue(percent);break;
	case "腰围":SetWaistWidthPercentValue(percent);break;
	case "臀围":SetNatesWidthPercentValue(percent);break;
	
	case "左臂宽":SetArmLWidthPercentValue(percent);break;
	case "右臂宽":SetArmRWidthPercentValue(percent);break;
	case "左前臂宽":SetForearmLWidthPercentValue(percent);break;
	case "右前臂宽":SetForearmRWidthPercentValue(percent);break;
	case "左袖口宽":SetWristLWidthPercentValue(percent);break;
	case "右袖口宽":SetWristRWidthPercentValue(percent);break;
	case "左上臂长":SetUpperarmLLengthPercentValue(percent);break;
	case "右上臂长":SetUpperarmRLengthPercentValue(percent);break;
	case "左臂旋转":SetUpperarmLRotatePercentValue(percent);break;
	case "右臂旋转":SetUpperarmRRotatePercentValue(percent);break;
	case "左前臂长":SetForearmLLengthPercentValue(percent);break;
	case "右前臂长":SetForearmRLengthPercentValue(percent);break;
	case "左前臂旋转":SetForearmLRotatePercentValue(percent);break;
	case "右前臂旋转":SetForearmRRotatePercentValue(percent);break;

	case "左腿宽":SetThighLWidthPercentValue(percent);break;
	case "右腿宽":SetThighRWidthPercentValue(percent);break;
	case "左小腿宽":SetCrusLWidthPercentValue(percent);break;
	case "右小腿宽":SetCrusRWidthPercentValue(percent);break;
	case "左裤脚宽":SetFootLWidthPercentValue(percent);break;
	case "右裤脚宽":SetFootRWidthPercentValue(percent);break;
	case "左腿旋转":SetThighLRotatePercentValue(percent);break;
	case "右腿旋转":SetThighRRotatePercentValue(percent);break;
	case "左大腿长度":SetThighLLengthPercentValue(percent);break;
	case "右大腿长度":SetThighRLengthPercentValue(percent);break;
	case "左小腿旋转":SetCrusLRotatePercentValue(percent);break;
	case "右小腿旋转":SetCrusRRotatePercentValue(percent);break;
	case "左小腿长度":SetCrusLLengthPercentValue(percent);break;
	case "右小腿长度":SetCrusRLengthPercentValue(percent);break;
	}	
}

public void SetImageAlphaAmount(float amount) {
	// Clamps to 0..1; the material is updated on the next LateUpdate.
	amount = Mathf.Clamp(amount, 0, 1);
	LogUtil.Log(LogTag, "SetImageAlphaAmount: "+amount);
	this.imageAlphaAmount = amount;
}

/**
 * param: percent, [0, 100]
 */
public void SetImageAlphaByPercent(float percent) {
	percent = Mathf.Clamp(percent, 0, 100);
	// Example: percent 30 gives amount 0.3, which LateUpdate shows as material alpha 0.7.
	SetImageAlphaAmount(convertPercentToAmount(percent, 0, 1));
}

public void SetImageBrightnessAmount(float amount) {
	// The brightness, saturation and contrast setters store the amount without clamping;
	// LateUpdate clamps it to 0..2 before use.
	LogUtil.Log(LogTag, "SetImageBrightnessAmount: "+amount);
	this.imageBrightnessAmount = amount;
}

public void SetImageBrightnessByPercent(float percent) {
	percent = Mathf.Clamp(percent, 0, 100);
	// Percent 50 maps to amount 1 on the 0..2 range, the neutral value that Reset restores.
	SetImageBrightnessAmount(convertPercentToAmount(percent, 0, 2));
}

public void SetImageSaturationAmount(float amount) {
	LogUtil.Log(LogTag, "SetImageSaturationAmount: "+amount);
	this.imageSaturationAmount = amount;
}

public void SetImageSaturationByPercent(float percent) {
	percent = Mathf.Clamp(percent, 0, 100);
	SetImageSaturationAmount(convertPercentToAmount(percent, 0, 2));
}

public void SetImageContrastAmount(float amount) {
	LogUtil.Log(LogTag, "SetImageContrastAmount: "+amount);
	this.imageContrastAmount = amount;
}

public void SetImageContrastByPercent(float percent) {
	percent = Mathf.Clamp(percent, 0, 100);
	SetImageContrastAmount(convertPercentToAmount(percent, 0, 2));
}

// -1 to 1
float clampSliderValue(float slider) {
	// Besides the setters, LateUpdate also clamps each slider it processes, so the range holds
	// however the field was written.
	return Mathf.Clamp(slider, -1, 1);
}

float clampPercentValue(float percent) {
	return Mathf.Clamp(percent, 0, 100);
}

/**
 * return: slider change for a screen move
 */
float convertScreenMoveToSlider(float move, float maxLength) {
	// Maps a move in screen units to a slider delta in which a move of maxLength equals the full
	// slider span of 2; negative moves give negative deltas. Example: 54 on a width of 1080 gives
	// 0.1.
	return move / maxLength * 2;
}

/**
 * param: slider, [-1, +1]; limit, min and max scale
 */
float convertSliderToScale(float slider, Vector2 limit) {
	// Piecewise linear: 0 maps to 1, positive sliders rise to max at 1, and negative sliders rise
	// from min at -1 up to 1 at 0. Example with (0.1, 5): slider 1 gives 5, -1 gives 0.1 and -0.5
	// gives 0.1 + 0.5 * 0.9 = 0.55.
	float min = Mathf.Min(limit.x, limit.y);
	float max = Mathf.Max(limit.x, limit.y);
	float scale = 1;
	if (slider > 0) {
		scale = 1 + slider * (max - 1);
	}
	else if (slider < 0) {
		scale = min + (slider+1) * Mathf.Abs(min-1);
	}
	return scale;
}

/**
 * param: percent, [0, 100]
 */
float convertPercentToSlider(float percent) {
	// 0 maps to -1, 50 to 0 and 100 to 1; the inverse of convertSliderToPercent.
	return -1 + percent / 50;
}

/**
 * param: percent, [0, 100]
 */
float convertPercentToAmount(float percent, float start, float end) {
	// Linear from start at 0 to end at 100; for example, 25 on 0..2 gives 0.5.
	return start + percent / 100 * (end - start);
}

/**
 * param: slider, [-1, +1]
 */
float convertSliderToPercent(float slider) {
	// Slider -1 gives 0, 0 gives 50 and 0.4 gives 70.
	return 50 + 50 * slider;
}

/**
 * param: amount, [start, end]
 */
float convertAmountToPercent(float amount, float start, float end) {
	// Inverse of convertPercentToAmount; amount 1.5 on 0..2 gives 75. end must differ from start.
	return (amount - start) * 100 / (end - start);
}

public void SetScaleSliderValue(float slider) {
	// The slider setters clamp to -1..1, log and store the value. Nothing moves until the next
	// LateUpdate compares the field with its applied copy.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetScaleSliderValue: "+slider);
	this.scaleSliderValue = slider;
}

public void SetScalePercentValue(float percent) {
	// The percent setters clamp to 0..100 and convert, so percent 75 becomes slider 0.5.
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetScalePercentValue: "+percent);
	SetScaleSliderValue(convertPercentToSlider(percent));
}

public void SetRotateZSliderValue(float slider) {
	// Global rotation setters store an absolute target, so setting the same value twice leaves the
	// object as it is.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetRotateZSliderValue: "+slider);
	this.rotateZSliderValue = slider;
}

public void SetRotateZPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetRotateZPercentValue: "+percent);
	SetRotateZSliderValue(convertPercentToSlider(percent));
}

public void SetRotateYSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetRotateYSliderValue: "+slider);
	this.rotateYSliderValue = slider;
}

public void SetRotateYPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetRotateYPercentValue: "+percent);
	SetRotateYSliderValue(convertPercentToSlider(percent));
}

public void SetRotateXSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetRotateXSliderValue: "+slider);
	this.rotateXSliderValue = slider;
}

public void SetRotateXPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetRotateXPercentValue: "+percent);
	SetRotateXSliderValue(convertPercentToSlider(percent));
}

public void SetBody3RotateSliderValue(float slider) {
	// Body setters follow the same clamp-and-store pattern. A rotation set this way is applied as
	// the difference from the previous value.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetBody3RotateSliderValue: "+slider);
	this.body3RotateSliderValue = slider;
}

public void SetBody3RotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetBody3RotatePercentValue: "+percent);
	SetBody3RotateSliderValue(convertPercentToSlider(percent));
}

public void SetBody2RotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetBody2RotateSliderValue: "+slider);
	this.body2RotateSliderValue = slider;
}

public void SetBody2RotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetBody2RotatePercentValue: "+percent);
	SetBody2RotateSliderValue(convertPercentToSlider(percent));
}

public void SetBodyRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetBodyRotateSliderValue: "+slider);
	this.bodyRotateSliderValue = slider;
}

public void SetBodyRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetBodyRotatePercentValue: "+percent);
	SetBodyRotateSliderValue(convertPercentToSlider(percent));
}

public void SetBody2LengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetBodyLengthSliderValue: "+slider);
	this.body2LengthSliderValue = slider;
}

public void SetBody2LengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetBodyLengthPercentValue: "+percent);
	SetBody2LengthSliderValue(convertPercentToSlider(percent));
}

public void SetBodyLengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetBodyLengthSliderValue: "+slider);
	this.bodyLengthSliderValue = slider;
}

public void SetBodyLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetBodyLengthPercentValue: "+percent);
	SetBodyLengthSliderValue(convertPercentToSlider(percent));
}

public void SetNeckWidthSliderValue(float slider) {
	// Neck width and height setters give absolute scale factors on the collar's y and x axes.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetNeckWidthSliderValue: "+slider);
	this.neckWidthSliderValue = slider;
}

public void SetNeckWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetNeckWidthPercentValue: "+percent);
	SetNeckWidthSliderValue(convertPercentToSlider(percent));
}

public void SetNeckHeightSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetNeckHeightSliderValue: "+slider);
	this.neckHeightSliderValue = slider;
}

public void SetNeckHeightPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetNeckHeightPercentValue: "+percent);
	SetNeckHeightSliderValue(convertPercentToSlider(percent));
}

public void SetNeckRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetNeckRotateSliderValue: "+slider);
	this.neckRotateSliderValue = slider;
}

public void SetNeckRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	SetNeckRotateSliderValue(convertPercentToSlider(percent));
}

public void SetChestWidthSliderValue(float slider) {
	// Chest, waist and nates setters move both paired bones in LateUpdate, by the slider change
	// times 0.04 and mScaleValue.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetChestWidthSliderValue: "+slider);
	this.chestWidthSliderValue = slider;
}

public void SetChestWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetChestWidthPercentValue: "+percent);
	SetChestWidthSliderValue(convertPercentToSlider(percent));
}

public void SetWaistWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetWaistWidthSliderValue: "+slider);
	this.waistWidthSliderValue = slider;
}

public void SetWaistWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetWaistWidthPercentValue: "+percent);
	SetWaistWidthSliderValue(convertPercentToSlider(percent));
}

public void SetNatesWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetNatesWidthSliderValue: "+slider);
	this.natesWidthSliderValue = slider;
}

public void SetNatesWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetNatesWidthPercentValue: "+percent);
	SetNatesWidthSliderValue(convertPercentToSlider(percent));
}

public void SetShoulderLWidthSliderValue(float slider) {
	// A shoulder width or height value becomes a translation of the shoulder bone in LateUpdate.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetShoulderLWidthSliderValue: "+slider);
	this.shoulderLWidthSliderValue = slider;
}

public void SetShoulderLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetShoulderLWidthPercentValue: "+percent);
	SetShoulderLWidthSliderValue(convertPercentToSlider(percent));
}

public void SetShoulderRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetShoulderRWidthSliderValue: "+slider);
	this.shoulderRWidthSliderValue = slider;
}

public void SetShoulderRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetShoulderRWidthPercentValue: "+percent);
	SetShoulderRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetShoulderHeightSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetShoulderHeightSliderValue: "+slider);
	this.shoulderHeightSliderValue = slider;
}

public void SetShoulderHeightPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetShoulderHeightPercentValue: "+percent);
	SetShoulderHeightSliderValue(convertPercentToSlider(percent));
}

public void SetShoulderLRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetShoulderLRotateSliderValue: "+slider);
	this.shoulderLRotateSliderValue = slider;
}

public void SetShoudlerLRotatePercentValue(float percent) {
	// SetAttributePercentValue calls this method by the name SetShoudlerLRotatePercentValue.
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetShoudlerLRotatePercentValue: "+percent);
	SetShoulderLRotateSliderValue(convertPercentToSlider(percent));
}

public void SetShoulderRRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetShoulderRRotateSliderValue: "+slider);
	this.shoulderRRotateSliderValue = slider;
}

public void SetShoudlerRRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetShoudlerRRotatePercentValue: "+percent);
	SetShoulderRRotateSliderValue(convertPercentToSlider(percent));
}

public void SetUpperarmLRotateSliderValue(float slider) {
	// The upper arm rotation slider is also moved by dragging a forearm mark.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetUpperarmLRotateSliderValue: "+slider);
	this.upperarmLRotateSliderValue = slider;
}

public void SetUpperarmLRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetUpperarmLRotatePercentValue: "+percent);
	SetUpperarmLRotateSliderValue(convertPercentToSlider(percent));
}
		
public void SetUpperarmRRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetUpperarmRRotateSliderValue: "+slider);
	this.upperarmRRotateSliderValue = slider;
}

public void SetUpperarmRRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetUpperarmRRotatePercentValue: "+percent);
	SetUpperarmRRotateSliderValue(convertPercentToSlider(percent));
}

public void SetUpperarmLLengthSliderValue(float slider) {
	// Upper arm length slides the forearm along the upper arm in LateUpdate. Moving from 0 to 1
	// shifts it 0.1 world units at scale 1.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetUpperarmLLengthSliderValue: "+slider);
	this.upperarmLLengthSliderValue = slider;
}

public void SetUpperarmLLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetUpperarmLLengthPercentValue: "+percent);
	SetUpperarmLLengthSliderValue(convertPercentToSlider(percent));
}

public void SetUpperarmRLengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetUpperarmRLengthSliderValue: "+slider);
	this.upperarmRLengthSliderValue = slider;
}

public void SetUpperarmRLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetUpperarmRLengthPercentValue: "+percent);
	SetUpperarmRLengthSliderValue(convertPercentToSlider(percent));
}

public void SetForearmLLengthSliderValue(float slider) {
	// Forearm length moves the hand along world x by the slider change times 0.1 and mScaleValue.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmLLengthSliderValue: "+slider);
	this.forearmLLengthSliderValue = slider;
}

public void SetForearmLLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmLLengthPercentValue: "+percent);
	SetForearmLLengthSliderValue(convertPercentToSlider(percent));
}
		
public void SetForearmRLengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmRLengthSliderValue: "+slider);
	this.forearmRLengthSliderValue = slider;
}

public void SetForearmRLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmRLengthPercentValue: "+percent);
	SetForearmRLengthSliderValue(convertPercentToSlider(percent));
}

public void SetForearmLRotateSliderValue(float slider) {
	// Forearm rotation uses factor 180, so a change of 0.5 turns the forearm by 90 degrees.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmLRotateSliderValue: "+slider);
	this.forearmLRotateSliderValue = slider;
}

public void SetForearmLRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmLRotatePercentValue: "+percent);
	SetForearmLRotateSliderValue(convertPercentToSlider(percent));
}
		
public void SetForearmRRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmRRotateSliderValue: "+slider);
	this.forearmRRotateSliderValue = slider;
}

public void SetForearmRRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmRRotatePercentValue: "+percent);
	SetForearmRRotateSliderValue(convertPercentToSlider(percent));
}

public void SetArmLWidthSliderValue(float slider) {
	// Width setters produce absolute scale factors: slider 0.5 gives 1.5 times the original y
	// scale with the default (0.5, 2) limit.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetArmLWidthSliderValue: "+slider);
	this.armLWidthSliderValue = slider;
}

public void SetArmLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetArmLWidthPercentValue: "+percent);
	SetArmLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetArmRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetArmRWidthSliderValue: "+slider);
	this.armRWidthSliderValue = slider;
}

public void SetArmRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetArmRWidthPercentValue: "+percent);
	SetArmRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetForearmLWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmLWidthSliderValue: "+slider);
	this.forearmLWidthSliderValue = slider;
}

public void SetForearmLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmLWidthPercentValue: "+percent);
	SetForearmLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetForearmRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetForearmRWidthSliderValue: "+slider);
	this.forearmRWidthSliderValue = slider;
}

public void SetForearmRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetForearmRWidthPercentValue: "+percent);
	SetForearmRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetWristLWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetWristLWidthSliderValue: "+slider);
	this.wristLWidthSliderValue = slider;
}

public void SetWristLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetWristLWidthPercentValue: "+percent);
	SetWristLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetWristRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetWristRWidthSliderValue: "+slider);
	this.wristRWidthSliderValue = slider;
}

public void SetWristRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetWristRWidthPercentValue: "+percent);
	SetWristRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetThighLWidthSliderValue(float slider) {
	// Thigh width scales thighL's y axis from its original value.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighLWidthSliderValue: "+slider);
	this.thighLWidthSliderValue = slider;
}

public void SetThighLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighLWidthPercentValue: "+percent);
	SetThighLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetThighRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighRWidthSliderValue: "+slider);
	this.thighRWidthSliderValue = slider;
}

public void SetThighRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighRWidthPercentValue: "+percent);
	SetThighRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetCrusLWidthSliderValue(float slider) {
	// Crus width scales the crus bone's y axis from its original value.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusLWidthSliderValue: "+slider);
	this.crusLWidthSliderValue = slider;
}

public void SetCrusLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusLWidthPercentValue: "+percent);
	SetCrusLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetCrusRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusRWidthSliderValue: "+slider);
	this.crusRWidthSliderValue = slider;
}

public void SetCrusRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusRWidthPercentValue: "+percent);
	SetCrusRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetFootLWidthSliderValue(float slider) {
	// Foot width scales the foot bone's y axis from its original value.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetFootLWidthSliderValue: "+slider);
	this.footLWidthSliderValue = slider;
}

public void SetFootLWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetFootLWidthPercentValue: "+percent);
	SetFootLWidthSliderValue(convertPercentToSlider(percent));
}
		
public void SetFootRWidthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetFootRWidthSliderValue: "+slider);
	this.footRWidthSliderValue = slider;
}

public void SetFootRWidthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetFootRWidthPercentValue: "+percent);
	SetFootRWidthSliderValue(convertPercentToSlider(percent));
}

public void SetThighLRotateSliderValue(float slider) {
	// Leg rotation setters store the value; in LateUpdate the right side is rotated by the negated
	// angle.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighLRotateSliderValue: "+slider);
	this.thighLRotateSliderValue = slider;
}

public void SetThighLRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighLRotatePercentValue: "+percent);
	SetThighLRotateSliderValue(convertPercentToSlider(percent));
}
		
public void SetThighRRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighRRotateSliderValue: "+slider);
	this.thighRRotateSliderValue = slider;
}

public void SetThighRRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighRRotatePercentValue: "+percent);
	SetThighRRotateSliderValue(convertPercentToSlider(percent));
}

public void SetThighLLengthSliderValue(float slider) {
	// Thigh length slides the crus along the thigh's local x in LateUpdate.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighLLengthSliderValue: "+slider);
	this.thighLLengthSliderValue = slider;
}

public void SetThighLLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighLLengthPercentValue: "+percent);
	SetThighLLengthSliderValue(convertPercentToSlider(percent));
}
		
public void SetThighRLengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetThighRLengthSliderValue: "+slider);
	this.thighRLengthSliderValue = slider;
}

public void SetThighRLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetThighRLengthPercentValue: "+percent);
	SetThighRLengthSliderValue(convertPercentToSlider(percent));
}

public void SetCrusLRotateSliderValue(float slider) {
	// Crus rotation uses factor 120, so a change of 0.25 turns the crus by 30 degrees.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusLRotateSliderValue: "+slider);
	this.crusLRotateSliderValue = slider;
}

public void SetCrusLRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusLRotatePercentValue: "+percent);
	SetCrusLRotateSliderValue(convertPercentToSlider(percent));
}
		
public void SetCrusRRotateSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusRRotateSliderValue: "+slider);
	this.crusRRotateSliderValue = slider;
}

public void SetCrusRRotatePercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusRRotatePercentValue: "+percent);
	SetCrusRRotateSliderValue(convertPercentToSlider(percent));
}

public void SetCrusLLengthSliderValue(float slider) {
	// Crus length moves the foot along world x by the slider change times crusLengthFactor and
	// mScaleValue.
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusLLengthSliderValue: "+slider);
	this.crusLLengthSliderValue = slider;
}

public void SetCrusLLengthPercentValue(float percent) {
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusLLengthPercentValue: "+percent);
	SetCrusLLengthSliderValue(convertPercentToSlider(percent));
}
		
public void SetCrusRLengthSliderValue(float slider) {
	slider = clampSliderValue(slider);
	LogUtil.Log(LogTag, "SetCrusRLengthSliderValue: "+slider);
	this.crusRLengthSliderValue = slider;
}

public void SetCrusRLengthPercentValue(float percent) {
	// Percent 0 sets slider -1, so the right foot moves back by 0.1 world units at scale 1 when
	// starting from neutral.
	percent = clampPercentValue(percent);
	LogUtil.Log(LogTag, "SetCrusRLengthPercentValue: "+percent);
	SetCrusRLengthSliderValue(convertPercentToSlider(percent));
}
	
}
