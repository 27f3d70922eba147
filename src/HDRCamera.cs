/*
 * Two-pass rendering for the camera this script is attached to. On its first Update it creates a
 * disabled child camera that copies this camera but sees only the "Model" layer, and attaches an
 * HDRCameraResult to it. Every Update then renders that camera into a screen-sized texture. In
 * OnRenderImage the main image is copied to the output and the inner texture is drawn over it with
 * the "Custom/Clip" material. HDRCameraResult post-processes the inner render with the HDR
 * material only after NotifyHDRTexture has set the static light texture, which every
 * HDRCameraResult shares.
 */
using UnityEngine;

public class HDRCamera : MonoBehaviour
{
    public const string TAG = "HDRCamera";
    public Material hdrMat;
    public RenderTexture hdrTex;
    public Camera innerCamera;
    public RenderTexture innerTex;
    public HDRCameraResult hcr;
    public Material renderMat;
    // Use this for initialization
    void Start()
    {
        if (hdrMat == null)
        {
            hdrMat = new Material(Shader.Find("HDR/Diffuse"));
        }
        if (renderMat == null)
        {
            renderMat = new Material(Shader.Find("Custom/Clip"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Created lazily on the first Update rather than in Start.
        if (innerCamera == null)
        {
            GameObject cameraObj = new GameObject("Camera", typeof(Camera));
            innerCamera = cameraObj.camera;
            innerCamera.CopyFrom(this.camera);
            innerCamera.clearFlags = CameraClearFlags.Skybox;
            innerCamera.backgroundColor = new Color(0, 0, 0, 0);
            // Bit shift turns the layer index into a one-layer culling mask.
            innerCamera.cullingMask = 1 << LayerMask.NameToLayer("Model");
            innerCamera.transform.parent = this.transform;
            innerCamera.transform.localScale = Vector3.one;
            // Disabled, so it only draws through the explicit Render call below.
            innerCamera.enabled = false;
            hcr = cameraObj.AddComponent<HDRCameraResult>();
        }
        // Reassigned every frame so that a replacement hdrMat takes effect.
        hcr.mat = hdrMat;
        if (innerTex == null)
        {
            // Sized once from the screen at creation; a later resize does not change it.
            innerTex = new RenderTexture(Screen.width, Screen.height, 32);
        }
        innerCamera.targetTexture = innerTex;
        innerCamera.Render();
    }

    void OnDestroy()
    {
        Destroy(innerTex);
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (innerTex != null && renderMat != null)
        {
            // Order matters: the scene is copied first, then innerTex is drawn over it. If either
            // resource is missing, nothing is written to dest.
            Graphics.Blit(src, dest);
            Graphics.Blit(innerTex, dest, renderMat);
        }
    }

    public void NotifyHDRTexture(RenderTexture tex)
    {
        LogUtil.Log(TAG,"NotifyHDRTexture: "+tex);
        this.hdrTex = tex;
        // Static, so this texture reaches every HDRCameraResult, not just this camera's.
        HDRCameraResult.light = tex;
    }

    
}


public class HDRCameraResult : MonoBehaviour
{
    public Material mat;
    static public RenderTexture light = null;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Does not blit at all until light is set.
    /// </summary>
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (light != null)
        {
            mat.mainTexture = src;
            mat.SetTexture("_HDR", light);
            Graphics.Blit(src, dest, mat);	
        }
    }
}
