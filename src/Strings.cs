/*
 * Two string constants whose values are the Chinese text of their own names.
 */
using System;

public class Strings
{
	public const String s_品牌列表 = "品牌列表";
	public const String s_品牌名称 = "品牌名称";
}
