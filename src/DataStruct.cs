/*
 * Data records for a try-on scene: an image record, a model record with per-entry position and
 * slider arrays, a layer holder, and a top-level record that ties together three images and a
 * model list. The records are read from and written to JSON with LitJson, which maps public fields
 * by name. TryonData.FromJson parses the top-level object itself and hands each known key to the
 * typed readers. Every record inherits from BaseData an indented, reflection-based dump of its
 * public fields for logging.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Text;
using System.Reflection;

/// <summary>
/// Base for the data records; ToString returns the dump built by ToLogString.
/// </summary>
public class BaseData
{
    public BaseData()
    {

    }

    public override string ToString()
    {
        return ToLogString();
    }
    /// <summary>
    /// Returns an empty string when LogUtil.isPrintLog is off, so ToString only shows content while
    /// logging is enabled.
    /// </summary>
    public string ToLogString()
    {
        StringBuilder sb = new StringBuilder();
        if (LogUtil.isPrintLog)
        {
            logDataString(sb,string.Empty,string.Empty);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Writes "name:Type:{", or "Type:{" when unnamed, then each public instance field two spaces
    /// deeper, then "}" at the starting indent. Nested records recurse through logObjectString.
    /// </summary>
    private void logDataString(StringBuilder sb, string name, string preSpace)
    {
        string curSpace = preSpace + "  ";
        // GetFields without flags returns public fields only, statics included, which is why the
        // loop skips static ones.
        FieldInfo[] fieldArray = this.GetType().GetFields();
        if (string.IsNullOrEmpty(name))
        {
            sb.Append(preSpace).Append(GetType().Name).Append(":{").Append('\n');
        }
        else
        {
            sb.Append(preSpace).Append(name).Append(':').Append(GetType().Name).Append(":{").Append('\n');
        }
        foreach(FieldInfo field in fieldArray)
        {
            if (field.IsStatic)
            {
                continue;
            }
            object o = field.GetValue(this);
            logObjectString(sb, field.Name, o, curSpace);
        }
        sb.Append(preSpace).Append('}').Append('\n');
    }

    /// <summary>
    /// Nested BaseData values recurse, arrays go to logArray, and everything else, null included,
    /// is written as "name:value". A null value leaves nothing after the colon, and a List such as
    /// tryonObjects prints through its own ToString.
    /// </summary>
    private void logObjectString(StringBuilder sb, string name, object value, string preSpace)
    {
        if (value!=null)
        {
            if (value is BaseData)
            {
                BaseData data = value as BaseData;
                data.logDataString(sb,name,preSpace);
                return;
            }
            if (value.GetType().IsArray)
            {
                Array array = value as Array;
                logArray(sb,name,array,preSpace);
                return;
            }
        }
        sb.Append(preSpace).Append(name).Append(":").Append(value).Append('\n');
    }

    /// <summary>
    /// Writes plain elements on one line, each followed by a comma. For an int[] {1,2} named "a" at
    /// indent "", the output is "a:[\n  1,2,\n]\n". BaseData elements are written as their own
    /// unnamed blocks.
    /// </summary>
    private void logArray(StringBuilder sb,string arrayName,Array array,string preSpace)
    {
        string curSpace = preSpace+"  ";
        sb.Append(preSpace).Append(arrayName).Append(":[").Append('\n');
        sb.Append(curSpace);
        for (int i = 0;i<array.Length;i++)
        {
            object value = array.GetValue(i);
            if (value!=null && value is BaseData)
            {
                BaseData data = value as BaseData;
                data.logDataString(sb, string.Empty, curSpace);
                continue;
            }
            sb.Append(value).Append(',');
        }
        sb.Append('\n');
        sb.Append(preSpace).Append(']').Append('\n');
    }
}

/// <summary>
/// Image record: source, size, file time, tag and a 2D placement.
/// </summary>
public class ImageInfo : BaseData
{
    public ImageInfo()
    {

    }
    public string url;
    public int width;
    public int height;
    public int size; // 图片的文件大小，单位:bytes
    public int filemtime; // 文件的最后创建/修改时间
    public string tag; // 标记TAG, 如"waistcoat_top"
    public string path;
    public byte needReadRecord; // 是否从恢复记录中读取这个数据
    public double xPosition; // X坐标
    public double yPosition; // Y坐标
    /// <summary>
    /// Starts at 1, so an instance whose JSON carries no localScale still has unit scale.
    /// </summary>
    public double localScale = 1; // 局部缩放系数
    
    /// <summary>
    /// Maps JSON keys onto the public fields of the same name.
    /// </summary>
    public static ImageInfo FromJson(string json)
    {
        return JsonMapper.ToObject<ImageInfo>(json);
    }

    public static string ToJson(ImageInfo info)
    {
        return JsonMapper.ToJson(info);
    }
}

/// <summary>
/// Holds one model and the scene objects created for it.
/// </summary>
public class LayerInfo : BaseData
{
    public LayerInfo()
    {

    }
    public ModelInfo model;
    /// <summary>
    /// Created empty so callers can add to it without a null check.
    /// </summary>
    public List<GameObject> tryonObjects = new List<GameObject>();
}

/// <summary>
/// Model record. The position, image-adjustment, slider and IK-depth arrays are parallel, so one
/// index picks one entry across all of them.
/// </summary>
public class ModelInfo : BaseData
{
    public ModelInfo()
    {

    }
    public string url;
    public int size; // model文件的大小，单位:bytes
    public int filemtime; // 文件的最后创建/修改时间
    public string path;
    public string[] textureUrl;
    public string[] texturePath;
    public int[] textureFilemtime;
    public string loadTag;
    public int textureLoadIndex;
    public Texture2D[] texture2DArray;
    public string id;
    public int type; // 0: 通用模型, 1: 注册模型列表中的模型
    public string faceTag; // 模型融合的标志 (贴图标记)
    public string replaceId;
    public byte needReadRecord; // 是否从恢复记录中读取这个数据
    public int layer; // 模型所在的层级 1: 衬衫层
    public double[] xPosition; // X坐标
    public double[] yPosition; // Y坐标
    
    public double[] imageAlphaAmount;
    public double[] imageBrightnessAmount;
    public double[] imageContrastAmount;
    public double[] imageSaturationAmount;

    public double[] scaleSliderValue;
    public double[] rotateZSliderValue;
    public double[] rotateYSliderValue;
    public double[] rotateXSliderValue;
    public double[] body3RotateSliderValue;
    public double[] body2RotateSliderValue;
    public double[] bodyRotateSliderValue;
    public double[] body2LengthSliderValue;
    public double[] bodyLengthSliderValue;
    public double[] neckWidthSliderValue;
    public double[] neckHeightSliderValue;
    public double[] neckRotateSliderValue;
    public double[] chestWidthSliderValue;
    public double[] waistWidthSliderValue;
    public double[] natesWidthSliderValue;
    public double[] shoulderLWidthSliderValue;
    public double[] shoulderRWidthSliderValue;
    public double[] shoulderHeightSliderValue;
    public double[] shoulderLRotateSliderValue;
    public double[] shoulderRRotateSliderValue;
    public double[] upperarmLRotateSliderValue;
    public double[] upperarmRRotateSliderValue;
    public double[] upperarmLLenghtSliderValue;
    public double[] upperarmRLenghtSliderValue;
    public double[] forearmLLenghtSliderValue;
    public double[] forearmRLenghtSliderValue;
    public double[] forearmLRotateSliderValue;
    public double[] forearmRRotateSliderValue;
    public double[] armLWidthSliderValue;
    public double[] armRWidthSliderValue;
    public double[] forearmLWidthSliderValue;
    public double[] forearmRWidthSliderValue;
    public double[] wristLWidthSliderValue;
    public double[] wristRWidthSliderValue;
    public double[] thighLWidthSliderValue;
    public double[] thighRWidthSliderValue;
    public double[] crusLWidthSliderValue;
    public double[] crusRWidthSliderValue;
    public double[] footLWidthSliderValue;
    public double[] footRWidthSliderValue;
    public double[] thighLRotateSliderValue;
    public double[] thighRRotateSliderValue;
    public double[] crusLRotateSliderValue;
    public double[] crusRRotateSliderValue;
    public double[] necklaceWidthSliderValue;

    public bool[] ikLeftDepthAbove;
    public bool[] ikRightDepthAbove;
    public bool[] ikLeftArmDepthAbove;
    public bool[] ikRightArmDepthAbove;
    public bool[] ikLeftLegDepthAbove;
    public bool[] ikRightLegDepthAbove;
    /// <summary>
    /// Creates the texture array on the first call with texturePath.Length slots, so texturePath
    /// must be set before then and index must be below that length. Later calls reuse the same
    /// array.
    /// </summary>
    public void EnsureTexture2D(int index,Texture2D texture2D)
    {
        if (texture2DArray == null)
        {
            texture2DArray = new Texture2D[this.texturePath.Length];
        }
        texture2DArray[index] = texture2D;
    }

    /// <summary>
    /// Replaces every position, image-adjustment and slider array with a new array of the given
    /// length, filled with 0 or false. Any earlier values are dropped.
    /// </summary>
    public void makeAttributesArray(int length)
    {
        this.xPosition = new Double[length];
        this.yPosition = new Double[length];
        this.imageAlphaAmount = new Double[length];
        this.imageBrightnessAmount = new Double[length];
        this.imageContrastAmount = new Double[length];
        this.imageSaturationAmount = new Double[length];
        this.scaleSliderValue = new Double[length];
        this.rotateZSliderValue = new Double[length];
        this.rotateYSliderValue = new Double[length];
        this.rotateXSliderValue = new Double[length];
        this.body3RotateSliderValue = new Double[length];
        this.body2RotateSliderValue = new Double[length];
        this.bodyRotateSliderValue = new Double[length];
        this.body2LengthSliderValue = new Double[length];
        this.bodyLengthSliderValue = new Double[length];
        this.neckWidthSliderValue = new Double[length];
        this.neckHeightSliderValue = new Double[length];
        this.neckRotateSliderValue = new Double[length];
        this.chestWidthSliderValue = new Double[length];
        this.waistWidthSliderValue = new Double[length];
        this.natesWidthSliderValue = new Double[length];
        this.shoulderLWidthSliderValue = new Double[length];
        this.shoulderRWidthSliderValue = new Double[length];
        this.shoulderHeightSliderValue = new Double[length];
        this.shoulderLRotateSliderValue = new Double[length];
        this.shoulderRRotateSliderValue = new Double[length];
        this.upperarmLRotateSliderValue = new Double[length];
        this.upperarmRRotateSliderValue = new Double[length];
        this.upperarmLLenghtSliderValue = new Double[length];
        this.upperarmRLenghtSliderValue = new Double[length];
        this.forearmLLenghtSliderValue = new Double[length];
        this.forearmRLenghtSliderValue = new Double[length];
        this.forearmLRotateSliderValue = new Double[length];
        this.forearmRRotateSliderValue = new Double[length];
        this.armLWidthSliderValue = new Double[length];
        this.armRWidthSliderValue = new Double[length];
        this.forearmLWidthSliderValue = new Double[length];
        this.forearmRWidthSliderValue = new Double[length];
        this.wristLWidthSliderValue = new Double[length];
        this.wristRWidthSliderValue = new Double[length];
        this.thighLWidthSliderValue = new Double[length];
        this.thighRWidthSliderValue = new Double[length];
        this.crusLWidthSliderValue = new Double[length];
        this.crusRWidthSliderValue = new Double[length];
        this.footLWidthSliderValue = new Double[length];
        this.footRWidthSliderValue = new Double[length];
        this.thighLRotateSliderValue = new Double[length];
        this.thighRRotateSliderValue = new Double[length];
        this.crusLRotateSliderValue = new Double[length];
        this.crusRRotateSliderValue = new Double[length];
        this.necklaceWidthSliderValue = new Double[length];
        // Only the arm and leg IK arrays are reallocated; ikLeftDepthAbove and ikRightDepthAbove
        // keep whatever they held.
        this.ikLeftArmDepthAbove = new bool[length];
        this.ikRightArmDepthAbove = new bool[length];
        this.ikLeftLegDepthAbove = new bool[length];
        this.ikRightLegDepthAbove = new bool[length];
    }

    public static ModelInfo FromJson(string json)
    {
        return JsonMapper.ToObject<ModelInfo>(json);
    }

    /// <summary>
    /// Expects the JSON to be an array of model objects.
    /// </summary>
    public static ModelInfo[] ArrayFromJson(string json)
    {
        return JsonMapper.ToObject<ModelInfo[]>(json);
    }

    public static string ToJson(ModelInfo info)
    {
        return JsonMapper.ToJson(info);
    }
}

public class TryonData : BaseData
{
    public TryonData()
    {

    }
    public int recordId;
    public ImageInfo BACKGROUND_IMAGE;
    public ImageInfo PERSON_IMAGE;
    public ImageInfo TOP_IMAGE;

    public ModelInfo[] modelList;

    /// <summary>
    /// Linear scan that returns the first model whose type matches. It returns null when the list
    /// is null, empty or has no match.
    /// </summary>
    public ModelInfo FindModelWithType(int type)
    {
        if (modelList != null && modelList.Length>0)
        {
            foreach(ModelInfo model in modelList)
            {
                if (model.type == type)
                {
                    return model;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Parses into a generic JsonData tree, re-serializes each recognized key's value and feeds it
    /// to the typed reader. Any other key, recordId included, is skipped, so recordId stays 0.
    /// </summary>
    public static TryonData FromJson(string json)
    {
        TryonData data = new TryonData();
        JsonData jsonObject = JsonMapper.ToObject(json);
        // Key order in the JSON does not matter; a key repeated in the JSON would still map to one
        // slot.
        foreach(string key in jsonObject.Keys)
        {
            if (key.Equals("BACKGROUND_IMAGE"))
            {
                data.BACKGROUND_IMAGE = ImageInfo.FromJson(jsonObject[key].ToJson());
            }else if (key.Equals("PERSON_IMAGE"))
            {
                data.PERSON_IMAGE = ImageInfo.FromJson(jsonObject[key].ToJson());
            } else if (key.Equals("TOP_IMAGE"))
            {
                data.TOP_IMAGE = ImageInfo.FromJson(jsonObject[key].ToJson());
            }else if(key.Equals("modelList"))
            {
                data.modelList = ModelInfo.ArrayFromJson(jsonObject[key].ToJson());
            }
        }
        // The typed objects were built from re-serialized strings, so clearing the parsed tree
        // leaves data intact.
        jsonObject.Clear();
        return data;
    }
}
