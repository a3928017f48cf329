using UnityEngine;

public class LaserScope : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	public float scrollSpeed = 0.5f;
	public float aniDir = 1.0f;

	float textureOffX;
	float offset;

	// Update is called once per frame
	void Update () {
		// The main texture scrolls by accumulated frame time, while the noise texture below
		// scrolls the opposite way from absolute time.
		textureOffX += Time.deltaTime * aniDir * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2 (textureOffX, 0f);
		
		offset = -Time.time * aniDir * scrollSpeed;
		renderer.material.SetTextureOffset ("_NoiseTex", new Vector2(offset, 0f));

	}
}
