/*
 * Defines the numeric type codes for clothing and accessories, the sub-type codes, the facing
 * labels and prefab paths, and static helpers that classify a type code. A caller passes in a type
 * code. GetMainType reduces it to its category base, and IsClothesType and IsTopClothesType then
 * switch on that base. GetIKOfType and IsCanSetting instead match exact codes without reducing
 * them. Consts holds string names for scenes, layers, tags, UI states and model property labels.
 * Nothing here holds state: every member is a constant or a static method whose result depends
 * only on its argument.
 */
using UnityEngine;
using System;

// 
// 全局配置。
// 
public class Config
{
    #region 游戏全局设置
    /// <summary>
    /// Values are fixed at 0, 1 and 2, and GetFaceTag maps each one to one of the first three Face_
    /// label strings.
    /// </summary>
    public enum Face
    {
        _正面 = 0,
        _侧面 = 1,
        _45度 = 2,
    }
    #endregion

	#region 物体类型分配
	/// <summary>
	/// GetMainType returns this code unchanged, so it does not count as clothing, GetIKOfType gives
	/// IK_Unknown for it, and IsCanSetting reports true.
	/// </summary>
	public const int Type_Unknown = -1;

	/// <summary>
	/// Type codes put the category in the upper hex digits and the variant in the lowest hex digit,
	/// and a code ending in 0 is the category base; for example, 0x12 is a short-sleeve variant
	/// under base 0x10.
	/// </summary>
	public const int Type_Tops = 0x10;
	public const int Type_Tops_Longsleeve = 0x11;
	public const int Type_Tops_Shortsleeve = 0x12;
	public const int Type_Tops_Sleeveless = 0x13;
	public const int Type_Tops_Batsleeve = 0x14;

	public const int Type_Coat = 0x20;
	public const int Type_Coat_Longsleeve = 0x21;
	public const int Type_Coat_Shortsleeve = 0x22;
	public const int Type_Coat_Sleeveless = 0x23;
	public const int Type_Coat_Batsleeve = 0x24;

	public const int Type_Dress = 0x30;
	public const int Type_Dress_Longsleeve = 0x31;
	public const int Type_Dress_Shortsleeve = 0x32;
	public const int Type_Dress_Sleeveless = 0x33;
	public const int Type_Dress_Batsleeve = 0x34;

	/// <summary>
	/// Wedding uses the 0x110 block, and its four sleeve variants follow the same low-digit order
	/// (long, short, sleeveless, bat) as tops, coats and dresses.
	/// </summary>
	public const int Type_Wedding = 0x110;
	public const int Type_Wedding_Longsleeve = 0x111;
	public const int Type_Wedding_Shortsleeve = 0x112;
	public const int Type_Wedding_Sleeveless = 0x113;
	public const int Type_Wedding_Batsleeve = 0x114;

	/// <summary>
	/// Skirt has no variants, and GetMainType returns 0x40 unchanged, as it does for any code from
	/// 0x41 to 0x4F.
	/// </summary>
	public const int Type_Skirt = 0x40;

	public const int Type_Trousers = 0x50;
	public const int Type_Trousers_Long = 0x51;
	public const int Type_Trousers_Short = 0x52;

	/// <summary>
	/// Low digits 1 to 4 are long-trouser jumpsuits and 5 to 8 are short-trouser ones, each group
	/// in the order long, short, sleeveless, bat sleeve.
	/// </summary>
	public const int Type_Jumpsuits = 0x120;
	public const int Type_Jumpsuits_Longsleeve_Longtrousers = 0x121;
	public const int Type_Jumpsuits_Shortsleeve_Longtrousers = 0x122;
	public const int Type_Jumpsuits_Sleeveless_Longtrousers = 0x123;
	public const int Type_Jumpsuits_Batsleeve_Longtrousers = 0x124;

	public const int Type_Jumpsuits_Longsleeve_Shorttrousers = 0x125;
	public const int Type_Jumpsuits_Shortsleeve_Shorttrousers = 0x126;
	public const int Type_Jumpsuits_Sleeveless_Shorttrousers = 0x127;
	public const int Type_Jumpsuits_Batsleeve_Shorttrousers = 0x128;

	/// <summary>
	/// Underclothes falls outside every GetMainType range, and IsClothesType does not count it as
	/// clothing.
	/// </summary>
	public const int Type_Underclothes = 0x90;

	public const int Type_Necklace = 0x60;

	public const int Type_Bag = 0x70;
	public const int Type_Bag_Back = 0x71;
	public const int Type_Bag_Cross = 0x72;
	public const int Type_Bag_Shoulder = 0x73;
	public const int Type_Bag_Hand = 0x74;

	/// <summary>
	/// GetMainType reduces codes 0x81 to 0x89 to this ornament base, because the ornament range
	/// runs up to Type_Underclothes.
	/// </summary>
	public const int Type_Ornament = 0x80;
	public const int Type_Earring = 0x81;
	public const int Type_Headwear = 0x82;
	public const int Type_Ring = 0x83;
	public const int Type_Wristlet = 0x84;
	public const int Type_Caps = 0x85;
	public const int Type_Periwig = 0x86;
	public const int Type_Glasses = 0x87;
	public const int Type_Watch = 0x88;
    public const int Type_Tuinga = 0x89;

	public const int Type_TravelCase = 0x100;
	#endregion

	#region 子类型WK分配
	/// <summary>
	/// GetIKOfType returns these sub-type codes, using -1 for a type it has no mapping for; that
	/// method never produces IK_None.
	/// </summary>
	public const int IK_Unknown = -1;
	public const int IK_None = 0;
	//袖长
	public const int IK_Sleeve_Long = 1;
	public const int IK_Sleeve_Short = 2;
	public const int IK_Sleeve_Bat = 3;
	public const int IK_Sleeve_None = 4;

	//裤长
	public const int IK_Trousers_Long = 5;
	public const int IK_Trousers_Short = 6;

	//连衣裙裙长
	public const int IK_Skirt = 7;

	//项链
	public const int IK_Necklace = 16;

	//连体装
	public const int IK_Jumpsuits_Longsleeve_Longtrousers = 17;
	public const int IK_Jumpsuits_Shortsleeve_Longtrousers = 18;
	public const int IK_Jumpsuits_Sleeveless_Longtrousers = 19;
	public const int IK_Jumpsuits_Batsleeve_Longtrousers = 20;

	public const int IK_Jumpsuits_Longsleeve_Shorttrousers = 21;
	public const int IK_Jumpsuits_Shortsleeve_Shorttrousers = 22;
	public const int IK_Jumpsuits_Sleeveless_Shorttrousers = 23;
	public const int IK_Jumpsuits_Batsleeve_Shorttrousers = 24;
    #endregion

    #region 朝向

    public const string Face_Front = "正面";
    public const string Face_Side = "侧面";
    public const string Face_45 = "45度";
    public const string Face_Right_Front = "右正面";
    public const string Face_Right_Side = "右侧面";
    public const string Face_Right_45 = "右45度";

    #endregion

    #region Path

    public const string Prefab_Base_Path = "Prefabs/";

    /// <summary>
    /// Constant concatenation gives "Prefabs/UIs/" here and "Prefabs/UIs/Items/" on the next line.
    /// </summary>
    public const string Prefab_UI_Path = Prefab_Base_Path + "UIs/";
    public const string Prefab_UI_Items_Path = Prefab_UI_Path + "Items/";

    public const string Identifier = "file";

	#endregion

	#region 获取模型类型

	/// <summary>
	/// Reduces a type code to its category base through range checks; for example, 0x125 becomes
	/// 0x120 and 0x83 becomes 0x80. Codes outside every range, such as Type_Skirt, Type_Necklace,
	/// Type_TravelCase or -1, come back unchanged.
	/// </summary>
	public static int GetMainType(int type)
	{
		// Each range uses the next category's base as its exclusive upper limit, so the ranges do
		// not overlap and the order of the branches does not change the result.
		if (type >= Config.Type_Tops && type < Config.Type_Coat)
		{
			return Config.Type_Tops;
		}
		else if (type >= Config.Type_Coat && type < Config.Type_Dress)
		{
			return Config.Type_Coat;
		}
		else if (type >= Config.Type_Dress && type < Config.Type_Skirt)
		{
			return Config.Type_Dress;
		}
        else if (type > Config.Type_Wedding && type < Config.Type_Jumpsuits)
        {
            // The lower bound is exclusive, so 0x110 itself skips this branch but still comes back
            // as 0x110 through the final else.
            return Config.Type_Wedding;
        }
		else if (type >= Config.Type_Trousers && type < Config.Type_Necklace)
		{
			return Config.Type_Trousers;
		}
		else if (type > Config.Type_Jumpsuits && type < 0x130)
		{
			// 0x120 also fails the exclusive bound and is returned unchanged, while 0x121 to 0x12F
			// map here.
			return Config.Type_Jumpsuits;
		}
		else if (type >= Config.Type_Bag && type < Config.Type_Ornament)
		{
			return Config.Type_Bag;
		}
		else if (type >= Config.Type_Ornament && type < Config.Type_Underclothes)
		{
			return Config.Type_Ornament;
		}
		else
		{
			// Base codes with exclusive bounds, single-value types and unknown codes all end up
			// here, and the code is not validated.
			return type;
		}
	}
	#endregion

	#region 判断服装类型

	/// <summary>
	/// Reduces the code first, so any variant counts; for example, 0x52 becomes 0x50 and gives
	/// true, while underclothes, accessories, bags and -1 give false.
	/// </summary>
	public static bool IsClothesType(int type)
	{
		type = Config.GetMainType(type);

		switch (type)
		{
			case Config.Type_Tops:
			case Config.Type_Coat:
			case Config.Type_Dress:
			case Config.Type_Skirt:
			case Config.Type_Trousers:
			case Config.Type_Wedding:
			case Config.Type_Jumpsuits:
			{
				return true;
			}
			default:
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Reduces the code the same way as IsClothesType but leaves out Type_Skirt and Type_Trousers,
	/// so 0x51 returns false while 0x125 returns true.
	/// </summary>
	public static bool IsTopClothesType(int type)
	{
		type = Config.GetMainType(type);

		switch (type)
		{
			case Config.Type_Tops:
			case Config.Type_Coat:
			case Config.Type_Dress:
			case Config.Type_Wedding:
			case Config.Type_Jumpsuits:
			{
				return true;
			}
			default:
			{
				return false;
			}
		}
	}
	#endregion

	#region 子类型判断

	/// <summary>
	/// Matches exact codes without calling GetMainType, so category bases such as 0x10 or 0x20
	/// return IK_Unknown, while Type_Skirt and Type_Necklace each have their own sub-type.
	/// </summary>
	public static int GetIKOfType(int type)
	{
		switch (type)
		{
			 case Type_Wedding_Longsleeve:
			 case Type_Tops_Longsleeve:
			 case Type_Coat_Longsleeve:
			 case Type_Dress_Longsleeve:
			{
				return IK_Sleeve_Long;
			}
			 case Type_Wedding_Shortsleeve:
			 case Type_Tops_Shortsleeve:
			 case Type_Coat_Shortsleeve:
			 case Type_Dress_Shortsleeve:
			{
				return IK_Sleeve_Short;
			}
			 case Type_Wedding_Batsleeve:
			 case Type_Tops_Batsleeve:
			 case Type_Coat_Batsleeve:
			 case Type_Dress_Batsleeve:
			{
				return IK_Sleeve_Bat;
			}
			 case Type_Wedding_Sleeveless:
			 case Type_Tops_Sleeveless:
			 case Type_Coat_Sleeveless:
			 case Type_Dress_Sleeveless:
			{
				return IK_Sleeve_None;
			}
			case Type_Trousers_Long:
			{
				return IK_Trousers_Long;
			}
			case Type_Trousers_Short:
			{
				return IK_Trousers_Short;
			}
			// Jumpsuit codes 0x121 to 0x128 map one-to-one to IK values 17 to 24 in the same
			// order.
			case Type_Jumpsuits_Longsleeve_Longtrousers:
			{
				return IK_Jumpsuits_Longsleeve_Longtrousers;
			}
			case Type_Jumpsuits_Shortsleeve_Longtrousers:
			{
				return IK_Jumpsuits_Shortsleeve_Longtrousers;
			}
			case Type_Jumpsuits_Batsleeve_Longtrousers:
			{
				return IK_Jumpsuits_Batsleeve_Longtrousers;
			}
			case Type_Jumpsuits_Sleeveless_Longtrousers:
			{
				return IK_Jumpsuits_Sleeveless_Longtrousers;
			}
			case Type_Jumpsuits_Longsleeve_Shorttrousers:
			{
				return IK_Jumpsuits_Longsleeve_Shorttrousers;
			}
			case Type_Jumpsuits_Shortsleeve_Shorttrousers:
			{
				return IK_Jumpsuits_Shortsleeve_Shorttrousers;
			}
			case Type_Jumpsuits_Batsleeve_Shorttrousers:
			{
				return IK_Jumpsuits_Batsleeve_Shorttrousers;
			}
			case Type_Jumpsuits_Sleeveless_Shorttrousers:
			{
				return IK_Jumpsuits_Sleeveless_Shorttrousers;
			}
			case Type_Skirt:
			{
				return IK_Skirt;
			}
			case Type_Necklace:
			{
				return IK_Necklace;
			}
			default:
			{
				return IK_Unknown;
			}
		}
	}
	#endregion

	#region 判断类型可否被装扮

	/// <summary>
	/// Matches exact codes only: the listed bag and ornament variants, the necklace and the travel
	/// case return false. Every other code returns true, including Type_Bag, Type_Ornament,
	/// Type_Tuinga, Type_Underclothes and -1.
	/// </summary>
	public static bool IsCanSetting(int type)
	{
		switch (type)
		{
			case Type_Bag_Back:
			case Type_Bag_Cross:
			case Type_Bag_Shoulder:
			case Type_Bag_Hand:
			case Type_Earring:
			case Type_Headwear:
			case Type_Ring:
			case Type_Wristlet:
			case Type_Caps:
			case Type_Periwig:
			case Type_Glasses:
			case Type_Watch:
			case Type_Necklace:
			case Type_TravelCase:
			{
				return false;
			}
			default:
			{
				return true;
			}
		}
	}
	#endregion

	#region 面型
	/// <summary>
	/// Maps only the three named Face members; any other value, such as one cast from an int, falls
	/// back to Face_Front, and the Right_ labels are never returned.
	/// </summary>
	public static String GetFaceTag(Config.Face face)
	{
		switch (face)
		{
			case Config.Face._正面:
				return Config.Face_Front;
			case Config.Face._侧面:
				return Config.Face_Side;
			case Config.Face._45度:
				return Config.Face_45;
		}
		return Config.Face_Front;
	}
	#endregion
}

/// <summary>
/// Sealed holder of string constants for scene, layer, tag and UI-state names and for the labels of
/// adjustable model properties.
/// </summary>
public sealed class Consts
{
	#region Scene
	public const String Scene_Opening = "Opening";
	public const String Scene_Waiting = "Waiting";
	public const String Scene_CombineTryOn = "CombineTryOn";
	#endregion

	#region Layer
	public const String LayerName_Default = "Default";
	public const String LayerName_Model = "Model";
	public const String LayerName_Invisible = "Invisible";
	public const String LayerName_Erasure = "Erasure";
	public const String LayerName_UI = "UI";
	public const String LayerName_Background = "Background";
	public const String LayerName_ModelClothes = "ModelClothes";
	public const String LayerName_ModelOther = "ModelOther";
	public const String LayerName_ClothesRack = "ClothesRack";
	#endregion

	#region Tag
	public const String TagName_Model = "Model";
	public const String TagName_3DShowCamera = "3DShowCamera";
	public const String TagName_UICamera = "UICamera";
	public const String TagName_BackgroundCamera = "BackgroundCamera";
	public const String TagName_ModelClothes = "ModelClothes";
	public const String TagName_ModelOther = "ModelOther";
	public const String TagName_ModelClothesCamera = "ModelClothesCamera";
	public const String TagName_ModelOtherCamera = "ModelOtherCamera";
	public const String TagName_ClothesRack = "ClothesRack";
	public const String TagName_ClothesRackCamera = "ClothesRackCamera";
	#endregion

	#region Ui State
	public const String UISTATE_NORMAL = "NORMAL";
	public const String UISTATE_ACTION = "ACTION";
	public const String UISTATE_IK = "IK";
	public const String UISTATE_TONING = "TONING";
	public const String UISTATE_ERASURE = "ERASURE";
	public const String UISTATE_SETTING = "SETTING";
	public const String UISTATE_XYROTATE = "XYROTATE";
	#endregion


	#region ModelPropertyType
	/// <summary>
	/// Each value is a Chinese label, and the English constant name gives its meaning.
	/// </summary>
	public const String attr_alpha = "透明度";
	public const String attr_brightness = "亮度";
	public const String attr_saturation = "饱和度";
	public const String attr_contrast = "对比度";
	public const String attr_scale = "缩放";
	public const String attr_z_rotate = "水平旋转";
	public const String attr_y_rotate = "纵向旋转";
	public const String attr_x_rotate = "横向旋转";

	public const String attr_body3_rotate = "弯腰3";
	public const String attr_body2_rotate = "弯腰2";
	public const String attr_body2_length = "腰长2";
	public const String attr_body_rotate = "弯腰";
	public const String attr_body_length = "腰长";

	public const String attr_neck_width = "颈宽";
	public const String attr_neck_height = "颈高";
	public const String attr_neck_rotate = "颈部旋转";
	public const String attr_shoulder_l_width = "左肩宽";
	public const String attr_shoulder_r_width = "右肩宽";
	public const String attr_shoulder_height = "肩高";
	public const String attr_shoulder_l_rotate = "左肩旋转";
	public const String attr_shoulder_r_rotate = "右肩旋转";
	public const String attr_chest_width = "胸围";
	public const String attr_waist_width = "腰围";
	public const String attr_nates_width = "臀围";
	public const String attr_upperarm_l_rotate = "左臂旋转";
	public const String attr_upperarm_r_rotate = "右臂旋转";
	public const String attr_upperarm_l_length = "左上臂长";
	public const String attr_upperarm_r_length = "右上臂长";
	public const String attr_forearm_l_rotate = "左前臂旋转";
	public const String attr_forearm_r_rotate = "右前臂旋转";
	public const String attr_forearm_l_length = "左前臂长";
	public const String attr_forearm_r_length = "右前臂长";
	public const String attr_arm_l_width = "左臂宽";
	public const String attr_arm_r_width = "右臂宽";
	public const String attr_forearm_l_width = "左前臂宽";
	public const String attr_forearm_r_width = "右前臂宽";
	public const String attr_wrist_l_width = "左袖口宽";
	public const String attr_wrist_r_width = "右袖口宽";
	public const String attr_thigh_l_width = "左腿宽";
	public const String attr_thigh_r_width = "右腿宽";
	public const String attr_crus_l_width = "左小腿宽";
	public const String attr_crus_r_width = "右小腿宽";
	public const String attr_foot_l_width = "左裤脚宽";
	public const String attr_foot_r_width = "右裤脚宽";
	public const String attr_thigh_l_rotate = "左腿旋转";
	public const String attr_thigh_r_rotate = "右腿旋转";
	public const String attr_thigh_l_length = "左大腿长度";
	public const String attr_thigh_r_length = "右大腿长度";
	public const String attr_crus_l_rotate = "左小腿旋转";
	public const String attr_crus_r_rotate = "右小腿旋转";
	public const String attr_crus_l_length = "左小腿长度";
	public const String attr_crus_r_length = "右小腿长度";
	public const String attr_necklace_width = "项链开口宽";
	#endregion
}
