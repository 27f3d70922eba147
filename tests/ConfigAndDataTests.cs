/*
 * Checks Config's static type rules, the LitJson record classes and the LogUtil text helpers,
 * calling each directly with no scene. Two tests flip the static LogUtil.isPrintLog switch, and
 * one also swaps Console.Out and the current culture. They restore the switch and the writer in
 * finally blocks so later tests run with logging on and the console back.
 */
using System;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class ConfigAndDataTests
{
	/// <summary>
	/// Subtype codes are expected to collapse to their main type, while main types such as skirt,
	/// travel case and unknown map to themselves; Tuinga is expected to fall under ornaments rather
	/// than be a main type.
	/// </summary>
	[Fact]
	public void TypeRulesNormalizeSubtypesAndKeepCodesOutsideEveryBlock()
	{
		Assert.Equal(Config.Type_Dress, Config.GetMainType(Config.Type_Dress_Batsleeve));
		Assert.Equal(Config.Type_Skirt, Config.GetMainType(Config.Type_Skirt));
		Assert.Equal(Config.Type_Wedding, Config.GetMainType(Config.Type_Wedding_Sleeveless));
		Assert.Equal(Config.Type_Jumpsuits, Config.GetMainType(Config.Type_Jumpsuits_Batsleeve_Shorttrousers));
		Assert.Equal(Config.Type_Trousers, Config.GetMainType(Config.Type_Trousers_Short));
		Assert.Equal(Config.Type_Bag, Config.GetMainType(Config.Type_Bag_Hand));
		Assert.Equal(Config.Type_Ornament, Config.GetMainType(Config.Type_Tuinga));
		Assert.Equal(Config.Type_TravelCase, Config.GetMainType(Config.Type_TravelCase));
		Assert.Equal(Config.Type_Unknown, Config.GetMainType(Config.Type_Unknown));

		// The clothes and top-clothes checks accept subtypes directly, so callers need not
		// normalise first. Necklaces and underclothes are not clothes, and skirts and trousers are
		// clothes but not tops.
		Assert.True(Config.IsClothesType(Config.Type_Trousers_Short));
		Assert.True(Config.IsClothesType(Config.Type_Jumpsuits_Longsleeve_Longtrousers));
		Assert.False(Config.IsClothesType(Config.Type_Necklace));
		Assert.False(Config.IsClothesType(Config.Type_Underclothes));
		Assert.True(Config.IsTopClothesType(Config.Type_Coat_Shortsleeve));
		Assert.False(Config.IsTopClothesType(Config.Type_Skirt));
		Assert.False(Config.IsTopClothesType(Config.Type_Trousers_Long));
	}

	[Fact]
	public void IKSettingAndFaceRulesMatchExactCodes()
	{
		Assert.Equal(Config.IK_Sleeve_Long, Config.GetIKOfType(Config.Type_Wedding_Longsleeve));
		Assert.Equal(Config.IK_Sleeve_None, Config.GetIKOfType(Config.Type_Dress_Sleeveless));
		Assert.Equal(Config.IK_Trousers_Short, Config.GetIKOfType(Config.Type_Trousers_Short));
		Assert.Equal(Config.IK_Jumpsuits_Sleeveless_Shorttrousers, Config.GetIKOfType(Config.Type_Jumpsuits_Sleeveless_Shorttrousers));
		Assert.Equal(Config.IK_Skirt, Config.GetIKOfType(Config.Type_Skirt));
		// A plain tops code has no IK setting of its own and is expected to give IK_Unknown.
		Assert.Equal(Config.IK_Unknown, Config.GetIKOfType(Config.Type_Tops));

		// Back bags and travel cases cannot be set, while the plain bag and Tuinga can.
		Assert.False(Config.IsCanSetting(Config.Type_Bag_Back));
		Assert.False(Config.IsCanSetting(Config.Type_TravelCase));
		Assert.True(Config.IsCanSetting(Config.Type_Bag));
		Assert.True(Config.IsCanSetting(Config.Type_Tuinga));

		Assert.Equal(Config.Face_Side, Config.GetFaceTag(Config.Face._侧面));
		Assert.Equal(Config.Face_45, Config.GetFaceTag(Config.Face._45度));
		// A face value outside the named members is expected to fall back to the front tag.
		Assert.Equal(Config.Face_Front, Config.GetFaceTag((Config.Face)7));
	}

	/// <summary>
	/// Sample record with a negative y position, a person image without localScale and a key the
	/// record class does not declare. It also has two models whose arrays carry one value each,
	/// except the bag's two-value scale slider.
	/// </summary>
	const string Record = @"{""recordId"":7,
		""BACKGROUND_IMAGE"":{""tag"":""BACKGROUND_IMAGE"",""path"":""/p/bg.jpg"",""needReadRecord"":1,""xPosition"":0.5,""yPosition"":-1,""localScale"":1},
		""PERSON_IMAGE"":{""tag"":""PERSON_IMAGE"",""path"":""/p/person.png"",""width"":720},
		""TOP_IMAGE"":{""tag"":""TOP_IMAGE"",""path"":""/p/top.png"",""localScale"":2.5},
		""unknown"":1,
		""modelList"":[{""id"":""shirt"",""type"":17,""layer"":1,""texturePath"":[""/p/a.png""],""xPosition"":[0.25]},
		               {""id"":""bag"",""type"":113,""layer"":0,""scaleSliderValue"":[0.5,-0.5]}]}";

	[Fact]
	public void RecordParsesImagesAndModelsAndBadJsonThrows()
	{
		TryonData data = TryonData.FromJson(Record);
		Assert.Equal(0, data.recordId);
		Assert.Equal("/p/bg.jpg", data.BACKGROUND_IMAGE.path);
		Assert.Equal(1, data.BACKGROUND_IMAGE.needReadRecord);
		Assert.Equal(0.5, data.BACKGROUND_IMAGE.xPosition);
		Assert.Equal(720, data.PERSON_IMAGE.width);
		// PERSON_IMAGE has no localScale in the JSON, so 1 here is the default the parser leaves.
		Assert.Equal(1, data.PERSON_IMAGE.localScale);
		Assert.Equal(2.5, data.TOP_IMAGE.localScale);
		Assert.Equal(2, data.modelList.Length);
		Assert.Equal("/p/a.png", data.modelList[0].texturePath[0]);
		Assert.Equal(0.25, data.modelList[0].xPosition[0]);
		Assert.Equal(-0.5, data.modelList[1].scaleSliderValue[1]);
		// FindModelWithType returns the list's own instance for type 113 and null for a type no
		// model has.
		Assert.Same(data.modelList[1], data.FindModelWithType(113));
		Assert.Null(data.FindModelWithType(96));

		// Serialising a model and reading it back keeps its id and type.
		ModelInfo model = ModelInfo.FromJson(ModelInfo.ToJson(data.modelList[0]));
		Assert.Equal("shirt", model.id);
		Assert.Equal(17, model.type);

		// Truncated JSON and text that is not JSON both surface as LitJson exceptions rather than
		// a partly filled object.
		Assert.ThrowsAny<JsonException>(() => TryonData.FromJson("{\"modelList\":[{\"id\":"));
		Assert.ThrowsAny<JsonException>(() => ImageInfo.FromJson("not json"));
	}

	[Fact]
	public void LogStringPrintsNestedDataAndArraysOnlyWhileLogging()
	{
		TryonData data = TryonData.FromJson(Record);
		string text = data.ToLogString();
		// The expected layout indents two spaces per nesting level and prints fields as name:value
		// lines, with an empty field such as url having nothing after the colon. Array elements go
		// one per line with a trailing comma inside brackets.
		Assert.StartsWith("TryonData:{\n", text);
		Assert.Contains("\n  BACKGROUND_IMAGE:ImageInfo:{\n    url:\n", text);
		Assert.Contains("    path:/p/bg.jpg\n", text);
		Assert.Contains("  modelList:[\n        ModelInfo:{\n", text);
		Assert.Contains("      texturePath:[\n        /p/a.png,\n      ]\n", text);
		Assert.EndsWith("}\n", text);
		// ToString is expected to give the same text as ToLogString.
		Assert.Equal(text, data.ToString());

		// The switch is static and shared by every test, so it is restored in finally even when
		// the assertion fails.
		LogUtil.isPrintLog = false;
		try {
			Assert.Equal(string.Empty, data.ToLogString());
		}
		finally {
			LogUtil.isPrintLog = true;
		}
	}

	[Fact]
	public void LogUtilIsSilencedByItsSwitchAndWritesVectorTexts()
	{
		// The invariant culture makes the vector texts use a dot for decimals whatever the
		// machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured so the test can see whether the logging calls wrote anything.
		Console.SetOut(output);
		try {
			LogUtil.isPrintLog = false;
			LogUtil.Log("T", "hidden");
			LogUtil.LogError("T", "hidden");
			LogUtil.LogException(new Exception("hidden"));
			// With the switch off, none of the three logging calls reaches the console, the
			// exception included.
			Assert.DoesNotContain("hidden", output.ToString());
			LogUtil.isPrintLog = true;
			LogUtil.Log("T", "shown");
			Assert.Contains("T ==> shown", output.ToString());
		}
		finally {
			LogUtil.isPrintLog = true;
			Console.SetOut(console);
		}

		// GetLogMessage joins tag and message without the space seen in the console line above.
		Assert.Equal("T==> m", LogUtil.GetLogMessage("T", "m"));
		// Components print in their shortest form, so 2f shows as 2 and the identity quaternion as
		// (0,0,0,1) in x,y,z,w order.
		Assert.Equal("(1.5,2)", LogUtil.GetVector2Text(new Vector2(1.5f, 2f)));
		Assert.Equal("(1,-2,0.25)", LogUtil.GetVector3Text(new Vector3(1f, -2f, 0.25f)));
		Assert.Equal("(1,2,3,4)", LogUtil.GetVector4Text(new Vector4(1f, 2f, 3f, 4f)));
		Assert.Equal("(0,0,0,1)", LogUtil.GetQuaternionText(Quaternion.identity));
	}
}
