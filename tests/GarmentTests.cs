/*
 * Runs each garment command through a fresh TestScene and checks the reported calls in order and
 * the resulting objects, found by TryonObjectManager id. The constructor clears NativePlatform so
 * a test sees only its own calls. Several tests clear again after setup so their asserts cover
 * just the commands under test. Model builds the garment JSON from test data files. Parts finds
 * every object with an id, and Garment also asserts there is exactly one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Garments through the app's commands: add, replace, remove, layers, selection, attributes, the
/// record, and the menus that selecting shows.
/// </summary>
public class GarmentTests
{
	readonly TestScene scene = new TestScene();

	public GarmentTests()
	{
		NativePlatform.Clear();
	}

	/// <summary>
	/// Backslashes in data paths become forward slashes so the paths stay valid inside JSON
	/// strings. extra is appended raw before the closing brace, so it must begin with a comma.
	/// </summary>
	static string Model(string id, int type, string bundle = "shirt.unity3d", string extra = "")
	{
		return "{\"id\":\"" + id + "\",\"type\":" + type + ",\"path\":\"" + TestScene.Data(bundle).Replace("\\", "/")
			+ "\",\"texturePath\":[\"" + TestScene.Data("shirt.png").Replace("\\", "/") + "\"]" + extra + "}";
	}

	/// <summary>
	/// Defaults to a long-sleeved top, which is clothing and so takes a clothes layer.
	/// </summary>
	void Add(string id, int type = Config.Type_Tops_Longsleeve)
	{
		scene.Run("AddModel " + Model(id, type));
	}

	static TryonObjectManager[] Parts(string id)
	{
		// Searches every loaded object, so a two-part model yields two entries with the same id.
		return UnityEngine.Object.FindObjectsOfType<TryonObjectManager>().Where(m => m.id == id).ToArray();
	}

	static TryonObjectManager Garment(string id)
	{
		return Assert.Single(Parts(id));
	}

	[Fact]
	public void AddModelBuildsTheGarmentUnderItsAnimationParentAndBindsItToThePhoto()
	{
		Add("shirt");

		// The indicator is shown and hidden around the load, whose result reports the id, layer 0
		// and True.
		Assert.Equal(new[] { "ShowLoadingIndicator()", "HideLoadingIndicator()", "OnModelLoadFinished(shirt, 0, True)" }, scene.Calls);
		TryonObjectManager shirt = Garment("shirt");
		GameObject garment = shirt.gameObject;
		Assert.Equal("Model", garment.tag);
		Assert.Equal(LayerMask.NameToLayer("ModelClothes"), garment.layer);
		// Bones get the garment's layer too, not just its root object.
		Assert.Equal(LayerMask.NameToLayer("ModelClothes"), shirt.upperarmL.gameObject.layer);
		Assert.Equal(16, shirt.image.renderer.material.mainTexture.width);
		Transform parent = garment.transform.parent;
		Assert.NotNull(parent.GetComponent<NewModelAnimation>());
		// The garment hangs under an animation parent bound to the person photo, so moving the
		// photo moves the garment.
		Assert.Same(scene.controller.PersonImage.transform, parent.GetComponent<BindToTarget>().bindTarget);

		// A drag with target "-" still moves the person photo, and the bound parent follows to the
		// same x.
		scene.Run("OnGestureDrag - Updated 360 640 72 0");
		Assert.NotEqual(0f, scene.controller.PersonImage.transform.position.x);
		Assert.Equal(scene.controller.PersonImage.transform.position.x, parent.position.x, 4);
	}

	[Fact]
	public void AddModelNumbersLayersPerKindBuildsTwoPartsForType129AndIgnoresARepeatedId()
	{
		// The shirt and coat share one layer count, 0 then 1, while the earrings start their own
		// at 0 and report False. The repeated shirt is dropped without any result call.
		Add("shirt");
		Add("coat", Config.Type_Coat_Longsleeve);
		Add("earrings", Config.Type_Earring);
		Add("shirt");

		Assert.Equal(new[] { "OnModelLoadFinished(shirt, 0, True)", "OnModelLoadFinished(coat, 1, True)", "OnModelLoadFinished(earrings, 0, False)" },
			scene.CallsOf("OnModelLoadFinished"));
		Assert.Single(Parts("shirt"));
		TryonObjectManager[] earrings = Parts("earrings").OrderBy(m => m.name).ToArray();
		// Both earring parts take the bundle's name with left and right suffixes and sit 0.1
		// either side of centre on the ModelOther layer.
		Assert.Equal(new[] { "shirt-left", "shirt-right" }, earrings.Select(m => m.name));
		Assert.Equal(new[] { 0.1f, -0.1f }, earrings.Select(m => m.transform.localPosition.x));
		Assert.All(earrings, m => Assert.Equal(LayerMask.NameToLayer("ModelOther"), m.gameObject.layer));
	}

	[Fact]
	public void AddModelOfAMissingBundleHidesTheIndicatorAndLeavesNoLayer()
	{
		scene.Run("AddModel " + Model("ghost", Config.Type_Tops, "missing.unity3d"));
		Add("shirt");

		// The failed bundle's show and hide come first, and the shirt still gets layer 0, so the
		// failed load claimed no layer.
		Assert.Equal(new[] { "ShowLoadingIndicator()", "HideLoadingIndicator()" }, scene.Calls.Take(2));
		Assert.Empty(Parts("ghost"));
		// Selecting an id that never loaded changes no selection.
		scene.Run("SetSelectModel ghost");
		Assert.Empty(scene.CallsOf("OnSelectedModelChanged"));
		Assert.Contains("OnModelLoadFinished(shirt, 0, True)", scene.Calls);
	}

	[Fact]
	public void LoadingIndicatorStaysUpUntilTheLastLoadEndsAndPauseOrDestroyForcesItOff()
	{
		GameObject handler = TestScene.Find("PlatformMessageHandler");
		// Sent straight to the handler, both loads show the indicator and neither has hidden it
		// yet.
		handler.SendMessage("AddModel", Model("shirt", Config.Type_Tops_Longsleeve));
		handler.SendMessage("AddModel", Model("coat", Config.Type_Coat_Longsleeve, "missing.unity3d"));
		Assert.Equal(new[] { "ShowLoadingIndicator()", "ShowLoadingIndicator()" }, scene.Calls);

		// Resuming leaves the indicator up, while pausing hides it once.
		Engine.SendApplicationPause(false);
		Assert.Empty(scene.CallsOf("HideLoadingIndicator"));
		Engine.SendApplicationPause(true);
		Assert.Single(scene.CallsOf("HideLoadingIndicator"));

		// A third load is started and the controller destroyed, which hides the indicator a second
		// time.
		handler.SendMessage("AddModel", Model("blouse", Config.Type_Tops_Shortsleeve, "blouse.unity3d"));
		UnityEngine.Object.DestroyImmediate(scene.controller.gameObject);
		Assert.Equal(2, scene.CallsOf("HideLoadingIndicator").Length);
	}

	[Fact]
	public void ReplaceModelTakesTheOldLayerAndAdjustmentsAndRemovesTheOld()
	{
		Add("shirt");
		Add("coat", Config.Type_Coat_Longsleeve);
		// The shirt gets an x offset and a left-arm slider value, which its replacement is
		// expected to inherit.
		scene.Run("UpdateModelData {\"id\":\"shirt\",\"xPosition\":[0.2],\"upperarmLRotateSliderValue\":[0.5]}");
		NativePlatform.Clear();

		scene.Run("ReplaceModel " + Model("blouse", Config.Type_Tops_Shortsleeve, extra: ",\"replaceId\":\"shirt\""));

		// The old garment is reported removed before the replacement finishes loading, and the
		// blouse takes the shirt's layer 0.
		Assert.Equal(new[] { "OnModelRemoved(shirt)", "OnModelLoadFinished(blouse, 0, True)" },
			scene.Calls.Where(c => c.StartsWith("OnModel")));
		Assert.Empty(Parts("shirt"));
		TryonObjectManager blouse = Garment("blouse");
		Assert.Equal(0.5f, blouse.upperarmLRotateSliderValue);
		// The inherited slider value 0.5 puts the left upper arm at 335 degrees about z.
		Assert.Equal(335f, blouse.upperarmL.eulerAngles.z, 3);
		Assert.Equal(0.2f, blouse.transform.localPosition.x, 4);

		// A two-part model in place of a one-part one, and a model without textures.
		scene.Run("ReplaceModel " + Model("earrings", Config.Type_Earring, extra: ",\"replaceId\":\"blouse\""));
		// A model without texturePath still loads, taking the coat's layer 1.
		scene.Run("ReplaceModel {\"id\":\"vest\",\"type\":16,\"path\":\"" + TestScene.Data("shirt.unity3d").Replace("\\", "/") + "\",\"replaceId\":\"coat\"}");
		Assert.Equal(new[] { "OnModelLoadFinished(blouse, 0, True)", "OnModelLoadFinished(earrings, 0, False)", "OnModelLoadFinished(vest, 1, True)" },
			scene.CallsOf("OnModelLoadFinished"));
		Assert.Empty(Parts("blouse"));
		Assert.Empty(Parts("coat"));
		// The two-part earrings take the one-part blouse's place and its layer 0.
		Assert.Equal(2, Parts("earrings").Length);
	}

	[Fact]
	public void ReplaceModelOfAnUnknownIdAddsAndOfItsOwnIdIsRefused()
	{
		Add("shirt");
		// An unknown replaceId loads the coat like a plain add, at layer 1. A model replacing its
		// own id is refused: no result, no removal, and the shirt's type unchanged.
		scene.Run("ReplaceModel " + Model("coat", Config.Type_Coat, extra: ",\"replaceId\":\"nobody\""));
		scene.Run("ReplaceModel " + Model("shirt", Config.Type_Coat, extra: ",\"replaceId\":\"shirt\""));

		Assert.Equal(new[] { "OnModelLoadFinished(shirt, 0, True)", "OnModelLoadFinished(coat, 1, True)" }, scene.CallsOf("OnModelLoadFinished"));
		Assert.Empty(scene.CallsOf("OnModelRemoved"));
		Assert.Equal(Config.Type_Tops_Longsleeve, Garment("shirt").type);
	}

	[Fact]
	public void LayersSwapVisibilityChangesAndModelsAreRemoved()
	{
		Add("shirt");
		Add("coat", Config.Type_Coat_Longsleeve);
		Add("trousers", Config.Type_Trousers_Long);
		NativePlatform.Clear();

		// Swapping two layers reports both new layers, the shirt first.
		scene.Run("InterchangeModelLayer shirt,coat");
		Assert.Equal(new[] { "OnModelLayerChanged(shirt, 1)", "OnModelLayerChanged(coat, 0)" }, scene.Calls);
		// Depth follows the layer: layer 0 at z 0, layer 1 at -1 and layer 2 at -2, with layer 1
		// rendering at queue 3010.
		Assert.Equal(-1f, Garment("shirt").transform.position.z, 4);
		Assert.Equal(3010, Garment("shirt").GetComponent<SetRenderQueue>().renderQueue);
		Assert.Equal(0f, Garment("coat").transform.position.z, 4);
		Assert.Equal(-2f, Garment("trousers").transform.position.z, 4);
		// The top image goes in front of the highest top-clothes layer (the shirt), not the trousers.
		Assert.Equal(-1.05f, scene.controller.TopImage.transform.position.z, 4);
		Assert.Equal(3010, scene.controller.TopImage.GetComponent<SetRenderQueue>().renderQueue);

		GameObject coat = Garment("coat").gameObject;
		scene.Run("SetModelVisible coat,false");
		Assert.False(coat.activeSelf);
		scene.Run("RemoveModel shirt");
		Assert.Empty(Parts("shirt"));
		scene.Run("RemoveAllModels");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<TryonObjectManager>());
		// Skip(2) leaves out the two layer-change calls. Hiding the coat deactivates it without
		// removing it, and removing all reports each remaining garment.
		Assert.Equal(new[] { "OnModelVisibleChanged(coat, False)", "OnModelRemoved(shirt)", "OnModelRemoved(coat)", "OnModelRemoved(trousers)" },
			scene.Calls.Skip(2));
	}

	[Fact]
	public void SelectingHighlightsShowsTheMenusAndAttributesMoveBonesAndToning()
	{
		Add("shirt");
		TryonObjectManager shirt = Garment("shirt");
		GameObject floatMenu = scene.controller.FloatMenu;
		Assert.False(floatMenu.activeSelf);
		NativePlatform.Clear();

		scene.Run("SetSelectModel shirt");
		// Selecting reports, in this order, visibility, the ACTION UI state, the new selection and
		// the current transparency. The float text 30.000002 is rounded to 30 for the comparison.
		Assert.Equal(new[] { "OnModelVisibleChanged(shirt, True)", "OnUIStateChanged(ACTION)", "OnSelectedModelChanged(shirt)", "OnTryonObjectAttributeChanged(透明度, 30)" },
			scene.Calls.Select(c => c.Replace("30.000002", "30")));
		// Transparency 30 shows as material alpha 0.7.
		Assert.Equal(0.7f, shirt.image.renderer.material.color.a, 4);
		Assert.True(floatMenu.activeSelf);

		float shoulder = shirt.upperarmL.eulerAngles.z;
		NativePlatform.Clear();
		// Setting the left-arm attribute to 75 turns the upper arm 45 degrees, and setting
		// brightness to 75 gives a brightness amount of 1.5. The callback re-reports the current
		// value, 75.
		scene.Run("SetSelectedTryonObjectAttribute 左臂旋转,75");
		scene.Run("SetSelectedTryonObjectAttribute 亮度,75");
		scene.Run("CallBackSelectedTryonObjectAttribute 左臂旋转");
		Assert.Equal(new[] { "OnTryonObjectAttributeChanged(左臂旋转, 75)", "OnTryonObjectAttributeChanged(亮度, 75)", "OnTryonObjectAttributeChanged(左臂旋转, 75)" }, scene.Calls);
		Assert.Equal(shoulder + 45f, shirt.upperarmL.eulerAngles.z, 3);
		Assert.Equal(1.5f, shirt.image.GetComponent<ChangeBSC>().brightnessAmount);

		// Opening the middle menu hides its own button.
		scene.Run("OnGestureTap BtnMidMenu 100 100");
		Assert.True(scene.controller.MidMenu.activeSelf);
		Assert.False(scene.controller.BtnMidMenu.gameObject.activeSelf);
		scene.Run("ChangeSelectedTryonObjectState IK");
		Assert.True(scene.controller.IKMenu.activeSelf);
		// Going back to NORMAL closes all three menus and reports an empty selection.
		scene.Run("ChangeSelectedTryonObjectState NORMAL");
		Assert.False(floatMenu.activeSelf);
		Assert.False(scene.controller.MidMenu.activeSelf);
		Assert.False(scene.controller.IKMenu.activeSelf);
		Assert.Contains("OnSelectedModelChanged()", scene.Calls);
	}

	[Fact]
	public void UpdateModelDataAppliesARecordOverTheNextFrames()
	{
		Add("shirt");
		TryonObjectManager shirt = Garment("shirt");
		// Bone offsets are measured from the garment's own position, so moving the garment does
		// not count as a width change.
		Func<Transform, float> offset = bone => bone.position.x - shirt.transform.position.x;
		float chestL = offset(shirt.chestL), chestR = offset(shirt.chestR);

		scene.Run("UpdateModelData {\"id\":\"shirt\",\"xPosition\":[0.25],\"yPosition\":[-0.1],\"chestWidthSliderValue\":[0.5],\"imageContrastAmount\":[1.5]}");

		Assert.Equal(new Vector2(0.25f, -0.1f), (Vector2)shirt.transform.localPosition);
		// Chest bones spread symmetrically: each moves by slider × chestWidthFactor × the
		// garment's world x scale, the left one in +x and the right one in -x.
		float width = 0.5f * shirt.chestWidthFactor * shirt.transform.lossyScale.x;
		Assert.Equal(chestL + width, offset(shirt.chestL), 5);
		Assert.Equal(chestR - width, offset(shirt.chestR), 5);
		Assert.Equal(1.5f, shirt.image.GetComponent<ChangeBSC>().contrastAmount);
		// The chest slider value 0.5 is reported to the app as 75.
		Assert.Contains("OnTryonObjectAttributeChanged(胸围, 75)", scene.Calls);
	}

	[Fact]
	public void SaveTryonDataThenLoadTryonDataRestoresTheGarment()
	{
		Add("shirt");
		scene.Run("UpdateModelData {\"id\":\"shirt\",\"xPosition\":[0.2],\"yPosition\":[0.1],\"waistWidthSliderValue\":[-0.5],\"scaleSliderValue\":[0.25]}");
		TryonObjectManager saved = Garment("shirt");
		Vector3 waist = saved.waistL.position;
		// Saving hands the whole record to the app in a single OnSaveTryonData call.
		scene.Run("SaveTryonData 7");
		string call = Assert.Single(scene.CallsOf("OnSaveTryonData"));
		// The record is cut from between the call's parentheses, and its line breaks are dropped
		// before it is sent back as the LoadTryonData argument.
		string record = call.Substring("OnSaveTryonData(".Length, call.Length - "OnSaveTryonData()".Length).Replace("\n", "");

		TestScene fresh = new TestScene();
		// A new scene rebuilds the garment from the record alone.
		fresh.Run("LoadTryonData " + record);

		Assert.Contains("OnModelLoadFinished(shirt, 0, True)", fresh.Calls);
		TryonObjectManager shirt = Garment("shirt");
		// Position, waist slider and scale slider all come back, and the waist bone returns to its
		// saved world x and y.
		Assert.Equal(new[] { 0.2f, 0.1f, -0.5f, 0.25f },
			new[] { shirt.transform.localPosition.x, shirt.transform.localPosition.y, shirt.waistWidthSliderValue, shirt.scaleSliderValue });
		Assert.Equal(waist.x, shirt.waistL.position.x, 4);
		Assert.Equal(waist.y, shirt.waistL.position.y, 4);
	}
}
