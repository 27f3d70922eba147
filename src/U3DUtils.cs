/*
 * Static helpers for Unity scene work. They merge a character's skinned meshes into one renderer
 * on a clone, walk transform hierarchies to set layers, renderer and active state, and search
 * children by name or tag. They also destroy hierarchies, convert sizes between screen and world
 * space through a camera, capture the screen as PNG or JPG, prefix URL schemes, and build a chain
 * of ever smaller blurred render textures. The hierarchy helpers enumerate a Transform, which
 * yields only its direct children, so the recursive ones handle one level per call. The class has
 * no fields, so every method works only on its arguments and the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class U3DUtils
{
    /// <summary>
    /// Clones source, strips each skinned renderer below the clone's root, then builds one mesh on
    /// the clone's root renderer from the submeshes of each active skinned renderer found in
    /// source. It rebinds their bones to same-named transforms in the clone and returns the clone.
    /// </summary>
    public static GameObject CombineSkinnedMeshes(GameObject source)
    {
        GameObject copy = UnityEngine.Object.Instantiate(source) as GameObject;

        //remove cloth's SkinnedMeshRenderer
        Transform[] t = copy.GetComponentsInChildren<Transform>();

        foreach (Transform t2 in t)
        {
            SkinnedMeshRenderer skin = t2.GetComponent<SkinnedMeshRenderer>();
            // The root is excluded so its renderer, if any, can be reused as the combined renderer
            // below.
            if (skin != null && t2 != copy.transform)
            {
                // Detaching matters because Destroy only takes effect at the end of the frame;
                // without it the later GetComponentsInChildren on the copy would still return
                // these transforms.
                t2.parent = null;
                UnityEngine.Object.Destroy(t2.gameObject);
            }
        }

        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Material> materials = new List<Material>();

        List<Transform> bones = new List<Transform>();

        // Renderers are read from the source, since the copy's were detached and queued for
        // destruction above.
        t = source.GetComponentsInChildren<Transform>();
        foreach (Transform t2 in t)
        {
            SkinnedMeshRenderer smr = t2.GetComponent<SkinnedMeshRenderer>();
            if (smr == null || !t2.gameObject.activeSelf)
            {
                continue;
            }

            Debug.Log("SkinnedMeshRenderer: " + smr.name + "; " + smr.bones.Length + "; " + smr.sharedMesh.bindposes.Length + "; " + smr.sharedMesh.subMeshCount);

            // Materials are appended in renderer order and the combined mesh keeps one submesh per
            // CombineInstance, so they line up only when each renderer has as many materials as
            // its mesh has submeshes.
            materials.AddRange(smr.materials);

            // Example: two renderers with 2 and 1 submeshes give three instances, so the combined
            // mesh has three submeshes in that order.
            for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
            {
                CombineInstance ci = new CombineInstance();
                ci.mesh = smr.sharedMesh;
                ci.subMeshIndex = sub;

                combineInstances.Add(ci);
            }

            // Bones are matched by name against the copy's hierarchy, so the combined renderer
            // drives the clone's skeleton, not the source's; every transform whose name equals a
            // bone's is added, and the bone list is appended once per submesh.
            Transform[] ct = copy.GetComponentsInChildren<Transform>();
            for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
            {
                foreach (Transform bone in smr.bones)
                {
                    foreach (Transform bone2 in ct)
                    {
                        if (bone2.name.Equals(bone.name))
                        {
                            Debug.Log("add bones: " + bone2.name + "; " + bone2);
                            bones.Add(bone2);
                        }
                    }
                }
            }
        }

        // Only renderers below the copy's root were destroyed, so one on the root is reused here;
        // otherwise a fresh renderer is added.
        SkinnedMeshRenderer clothSkin = copy.GetComponent<SkinnedMeshRenderer>();
        if (clothSkin == null)
        {
            clothSkin = copy.AddComponent<SkinnedMeshRenderer>();
        }
        // A new Mesh is created on each call, so a reused root renderer drops whatever mesh it
        // had.
        clothSkin.sharedMesh = new Mesh();
        // mergeSubMeshes is false, so each submesh stays apart and keeps its own material;
        // useMatrices is false, so each part's own transform offset is ignored.
        clothSkin.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
        clothSkin.bones = bones.ToArray();
        clothSkin.materials = materials.ToArray();

        Debug.Log("" + clothSkin.bones.Length + "; " + clothSkin.sharedMesh.bindposes.Length);

        return copy;
    }

    /// <summary>
    /// Sets the layer on this object and then, depth first, on every descendant.
    /// </summary>
    public static void SetLayerRecursively(Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        foreach (Transform trans in transform)
        {
            if (trans.GetType() == typeof(Camera))
            {
                break;
            }
            SetLayerRecursively(trans, layer);
        }
    }

    /// <summary>
    /// Resolves the name through LayerMask.NameToLayer, then behaves as the integer overload.
    /// </summary>
    public static void SetLayerRecursively(Transform transform, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        SetLayerRecursively(transform, layer);
    }

    /// <summary>
    /// Toggles only Renderer components, read through the legacy renderer property; objects stay
    /// active. Objects without a renderer are passed over, but their children are still visited.
    /// </summary>
    public static void SetRendererEnabledRecursively(Transform transform, bool enabled)
    {
        Renderer r = transform.renderer;
        if (r != null)
        {
            r.enabled = enabled;
        }
        foreach (Transform trans in transform)
        {
            SetRendererEnabledRecursively(trans, enabled);
        }
    }


    /// <summary>
    /// Each object's own active flag is set, parent before children, so activating the root also
    /// activates descendants that were inactive before.
    /// </summary>
    public static void SetActiveRecursively(Transform transform, bool value)
    {
        transform.gameObject.SetActive(value);
        foreach (Transform trans in transform)
        {
            SetActiveRecursively(trans, value);
        }
    }

    /// <summary>
    /// Scans the objects returned by FindObjectsOfType, which leaves out inactive ones, and returns
    /// the first exact, case-sensitive name match, or null; it touches every object in the scene.
    /// </summary>
    public static GameObject FindGameObjectOfName(string name)
    {
        GameObject[] go = UnityEngine.Object.FindObjectsOfType<GameObject>();
        foreach (GameObject g in go)
        {
            if (g.name.Equals(name))
            {
                return g;
            }
        }
        return null;
    }

    public static Transform FindChildEqualsName(Transform transform, string name)
    {
        return transform.FindChild(name);
    }

    /// <summary>
    /// Compares lowercased names of direct children only; the first match in child order wins, null
    /// when none match.
    /// </summary>
    public static Transform FindChildEqualsIgnoreCaseName(Transform transform, string name)
    {
        name = name.ToLower();
        foreach (Transform t in transform)
        {
            if (t.name.ToLower().Equals(name))
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Direct children only; the transform passed in is not tested itself.
    /// </summary>
    public static Transform FindChildEqualsTag(Transform transform, string tag)
    {
        foreach (Transform t in transform)
        {
            if (t.tag.Equals(tag))
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks direct children by name first, and only when none matches recurses into each child in
    /// order, returning the first hit; a first-level match therefore beats a deeper one.
    /// </summary>
    public static Transform FindChildRecursivelyEqualsName(Transform transform, string name)
    {
        Transform t1 = transform.FindChild(name);
        if (t1 == null)
        {
            foreach (Transform t2 in transform)
            {
                t1 = FindChildRecursivelyEqualsName(t2, name);
                if (t1 != null)
                {
                    break;
                }
            }
        }
        return t1;
    }

    /// <summary>
    /// Depth first, pre-order: each child is tested before its subtree, and the first tagged
    /// transform found is returned.
    /// </summary>
    public static Transform FindChildRecursivelyEqualsTag(Transform transform, string tag)
    {
        foreach (Transform t in transform)
        {
            if (t.tag.Equals(tag))
            {
                return t;
            }
            else
            {
                Transform t2 = FindChildRecursivelyEqualsTag(t, tag);
                if (t2 != null)
                {
                    return t2;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Does not descend into a matched transform, so tagged descendants of a tagged child are not
    /// returned; an empty array when nothing matches.
    /// </summary>
    public static Transform[] FindChildsRecursivelyEqualsTag(Transform transform, string tag)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (t.tag.Equals(tag))
            {
                list.Add(t);
            }
            else if (t.childCount > 0)
            {
                list.AddRange(FindChildsRecursivelyEqualsTag(t, tag));
            }
        }
        Transform[] ts = new Transform[list.Count];
        list.CopyTo(ts);
        return ts;
    }

    /// <summary>
    /// Case-sensitive substring match on direct children; an empty name matches the first child.
    /// </summary>
    public static Transform FindChildContainsName(Transform transform, string name)
    {
        foreach (Transform t in transform)
        {
            if (t.name.Contains(name))
            {
                return t;
            }
        }
        return null;
    }

    public static Transform FindChildContainsIgnoreCaseName(Transform transform, string name)
    {
        name = name.ToLower();
        foreach (Transform t in transform)
        {
            if (t.name.ToLower().Contains(name))
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns all direct children whose name contains the text, in child order.
    /// </summary>
    public static Transform[] FindChildsContainsName(Transform transform, string name)
    {
        ArrayList list = new ArrayList();
        foreach (Transform t in transform)
        {
            if (t.name.Contains(name))
            {
                list.Add(t);
            }
        }
        Transform[] ts = new Transform[list.Count];
        list.CopyTo(ts);
        list.Clear();
        list = null;

        return ts;
    }

    public static void DestroyAllChilds(Transform transform)
    {
        while (transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            // Needed because Destroy is deferred to the end of the frame; without detaching,
            // childCount would not drop and the loop would never end.
            child.parent = null;
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Climbs to the topmost ancestor and destroys it, taking the whole hierarchy with it, not just
    /// the given transform.
    /// </summary>
    public static void DestroyInRoot(Transform transform)
    {
        while (transform.parent != null)
        {
            transform = transform.parent;
        }
        UnityEngine.Object.Destroy(transform.gameObject);
    }

    /// <summary>
    /// Maps screen points (0,0) and screenSize at distance zPos into world space and returns the x
    /// and y spans; with a perspective camera the result grows with zPos.
    /// </summary>
    public static Vector2 ScreenToWorldSize(Camera camera, Vector2 screenSize, float zPos)
    {
        Vector3 start = new Vector3(0, 0, zPos);
        Vector3 s0 = camera.ScreenToWorldPoint(start);
        Vector3 end = new Vector3(screenSize.x, screenSize.y, zPos);
        Vector3 s1 = camera.ScreenToWorldPoint(end);
        return new Vector2(s1.x - s0.x, s1.y - s0.y);
    }

    /// <summary>
    /// Projects the world origin and a point worldDistance along world x and returns the horizontal
    /// pixel gap; with a perspective camera it depends on the origin's distance from the camera.
    /// </summary>
    public static float WorldToScreenDistance(Camera camera, float worldDistance)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = new Vector3(worldDistance, 0, 0);

        Vector3 s0 = camera.WorldToScreenPoint(start);
        Vector3 s1 = camera.WorldToScreenPoint(end);

        return Mathf.Abs(s0.x - s1.x);
    }

    /// <summary>
    /// The z component is the difference in projected depth, in world units rather than pixels.
    /// </summary>
    public static Vector3 WorldToScreenSize(Camera camera, Vector3 worldSize)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = worldSize;

        Vector3 s0 = camera.WorldToScreenPoint(start);
        Vector3 s1 = camera.WorldToScreenPoint(end);
        float x = Mathf.Abs(s0.x - s1.x);
        float y = Mathf.Abs(s0.y - s1.y);
        float z = Mathf.Abs(s0.z - s1.z);

        return new Vector3(x, y, z);
    }

    public static float GetVector3MinValue(Vector3 vector)
    {
        return Mathf.Min(Mathf.Min(vector.x, vector.y), vector.z);
    }

    public static float GetVector3MaxValue(Vector3 vector)
    {
        return Mathf.Max(Mathf.Max(vector.x, vector.y), vector.z);
    }

    /// <summary>
    /// Reads the whole screen from the active render target, encodes it and destroys the texture
    /// before returning; an ImageFormat value without a case yields null.
    /// </summary>
    public static byte[] CaptureScreenshot(TextureFormat textureFormat, U3DUtils.ImageFormat imageFormat)
    {
        int width = Screen.width;
        int height = Screen.height;

        Texture2D texture = new Texture2D(width, height, textureFormat, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        byte[] bytes = null;
        switch (imageFormat)
        {
            case U3DUtils.ImageFormat.PNG:
                bytes = texture.EncodeToPNG();
                break;
            case U3DUtils.ImageFormat.JPG:
                bytes = texture.EncodeToJPG();
                break;
        }

        UnityEngine.Object.Destroy(texture);

        return bytes;
    }

    public static string EnsureUrlIdentifier(string url, string identifier)
    {
        if (!identifier.EndsWith("://"))
        {
            identifier += "://";
        }
        if (!url.Contains(identifier))
        {
            url = identifier + url;
        }
        return url;
    }

    public static string EnsureFileIdentifier(string path)
    {
        if (!path.Contains("file://"))
        {
            path = "file://" + path;
        }
        return path;
    }

    public static string EnsureHttpIdentifier(string url)
    {
        if (!url.StartsWith("http://"))
        {
            url = "http://" + url;
        }
        return url;
    }

    /// <summary>
    /// A null or empty name keeps Unity's default name; the object sits at the world origin with no
    /// rotation and unit scale.
    /// </summary>
    public static GameObject MakeEmptyGameObject(string name)
    {
        GameObject go = new GameObject();
        if (!string.IsNullOrEmpty(name))
        {
            go.name = name;
        }
        go.transform.localScale = Vector3.one;
        go.transform.position = Vector3.zero;
        go.transform.rotation = Quaternion.Euler(Vector3.zero);
        return go;
    }

    /// <summary>
    /// Vector3.Angle is unsigned, 0 to 180, so the sign comes from the cross product's z. Example:
    /// from (1,0,0) to (0,1,0) gives cross (0,0,1) and so -90; swapping the arguments gives 90.
    /// </summary>
    public static float ComputeCrossAngle(Vector3 from, Vector3 to)
    {
        Vector3 cross = Vector3.Cross(from, to);
        float angle;
        if (cross.z < 0)
        {
            angle = Vector3.Angle(from, to);
        }
        else
        {
            angle = -Vector3.Angle(from, to);
        }
        return angle;
    }

    /// <summary>
    /// Builds blurCount render textures, at least four, each a blurred copy of the one before it;
    /// they are returned and not released here.
    /// </summary>
    public static RenderTexture[] ComputeHDRBlurTexture(Texture2D source, int blurCount)
    {
        LogUtil.Log("ComputeHDRBlurTexture", string.Empty + source + "; " + blurCount);

        if (blurCount < 4)
        {
            blurCount = 4;
        }

        int width = source.width;
        int height = source.height;

        RenderTexture[] blurTexture = new RenderTexture[blurCount];
        for (int i = 0; i < blurCount; i++)
        {
            // Sizes shrink with divisor 4, 8, 12 and so on, never below 8 pixels, and the last is
            // always 8 by 8. Example: a 1024x512 source with blurCount 4 gives 256x128, 128x64,
            // 85x42, then 8x8.
            int divisor = 4 * (i + 1);

            if (i == blurCount - 1)
            {
                blurTexture[i] = new RenderTexture(8, 8, 2);
            }
            else
            {
                int wBlur = Math.Max(width / divisor, 8);
                int hBlur = Math.Max(height / divisor, 8);

                blurTexture[i] = new RenderTexture(wBlur, hBlur, 2);
            }
        }

        Material blurEffectMaterial = new Material(Shader.Find("Hidden/Blur Effect"));

        // The first pass blurs the source and each later pass blurs the previous result, so blur
        // builds up along the chain.
        Graphics.Blit(source, blurTexture[0], blurEffectMaterial);
        for (int i = 1; i < blurCount; i++)
        {
            Graphics.Blit(blurTexture[i - 1], blurTexture[i], blurEffectMaterial);
        }
        UnityEngine.Object.Destroy(blurEffectMaterial);

        return blurTexture;
    }

    public enum ImageFormat
    {
        PNG, JPG
    }
}
