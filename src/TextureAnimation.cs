using UnityEngine;

//材质的UVAnimation是添加到父节点上的，这个帧动画是直接添加到节点上的
//所以用来帧动画是最推荐的，省却了以前要么用python进行切割之后变得很烦琐
public class TextureAnimation : MonoBehaviour {
 
    public Texture[] textures;  
    public float framesPerSecond;
    private Material mat_;
	// Use this for initialization
	void Start () {
	 	mat_ = transform.renderer.material;
		mat_.mainTexture = textures[0];
		transform.renderer.material = mat_;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Frame follows global time, so all instances with the same rate stay in step; at 10 fps
		// and 4 textures, t=1.25s gives 12 % 4 = 0 after wrapping.
		int index = (int)(Time.time * framesPerSecond);
        index = index % textures.Length;
		
		mat_.mainTexture = textures[index];
		 
	}
}
