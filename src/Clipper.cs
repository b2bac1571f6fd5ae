/*
 * Publishes a clip texture and a matrix built from this transform as shader globals, both each
 * frame and before rendering, and in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Clipper : MonoBehaviour {

  public Texture ClipTexture;

  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update () {
    Shader.SetGlobalTexture ("_ClipTexture", ClipTexture);
     
    float midUV = -transform.localScale.x * 0.5f;
    float maxUV = transform.localScale.x * 0.5f;
     
    // The span maxUV - midUV equals localScale.x, so a scale of 4 gives midUV -2, scale 0.25 and
    // an offset of +2; a zero x scale makes scale infinite.
    float scale = 1.0f / (maxUV - midUV);
    Matrix4x4 clipMatrix = Matrix4x4.TRS(new Vector3(-midUV, 0.0f, 0.0f), Quaternion.identity, new Vector3(scale, scale, scale));
     
    Shader.SetGlobalMatrix ("_ClipTextureMatrix", transform.worldToLocalMatrix * clipMatrix);
  }

  void OnRenderObject () 
  {
    Shader.SetGlobalTexture ("_ClipTexture", ClipTexture);
    
    float midUV = -transform.localScale.x * 0.5f;
    float maxUV = transform.localScale.x * 0.5f;
    
    float scale = 1.0f / (maxUV - midUV);
    Matrix4x4 clipMatrix = Matrix4x4.TRS(new Vector3(-midUV, 0.0f, 0.0f), Quaternion.identity, new Vector3(scale, scale, scale));
    
    Shader.SetGlobalMatrix ("_ClipTextureMatrix", transform.worldToLocalMatrix * clipMatrix);
   }
}
