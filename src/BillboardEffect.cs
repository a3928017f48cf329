/*
 * Plays a sprite-sheet animation on a renderer that faces the main camera. Deploy or StartAnim
 * sets up the cell grid and frame range, then Update advances the frame from elapsed time and
 * shifts the texture offset. A one-shot run ends by hiding or by WorkOut, which queues the effect
 * in Global.nomineeEffectControllerList.
 */
using UnityEngine;

public class BillboardEffect : EffectController
{
	public int colCount = 1; //col "counts" not "number"
	public int rowCount = 1; //row "counts" not "number"
	public int fps = 10;
	protected int totalCellCount = 1;
	protected Vector2 cellSize = Vector2.zero;
	
	public Renderer targetRenderer;
	
	protected Transform targetCameraTransform;
	
	public bool isOneShot = false;
	public enum EndActions{
		DoNothing,
		Hide,
		WorkOut
	}
	public EndActions onAnimEnd = EndActions.DoNothing;

	public int startFrameIdx;
	public int frameCount;
	/// <summary>
	/// Inclusive last frame. For example, start 2 with 5 frames gives 6.
	/// </summary>
	protected int endFrameIdx;

	protected bool isPlaying;
	protected int currentFrameIdx;

	/** for cell offset */
	public int rowNumber;
	public int colNumber;
	public Vector2 offset;
	
	public float sinceStartTime;
	protected override void Awake ()
    {
		base.Awake();
		// The camera is captured once here, so a later change of main camera is not followed.
		targetCameraTransform = Camera.mainCamera.transform;
        isPlaying = false;
        // Stays hidden until StartAnim enables it.
        targetRenderer.enabled = false;
	}
	
	void Update ()
    {
		if(isPlaying)
        {
			SetSpriteAnimation();
			// LookAt replaces the whole rotation each frame, so the 90-degree Rotate after it
			// never accumulates.
			thisTransform.LookAt(targetCameraTransform);
			thisTransform.Rotate(new Vector3(90f,0f,0f));
		}
	}

	public override void Deploy (Vector3 position, Quaternion rotation) {
		base.Deploy(position,rotation);
		StartAnim();
	}

	/** Nominate to alloc4pChain and work out */
	void WorkOut(){
		if(effectType != Global.EffectTypes.StaticEffect){
			Global.nomineeEffectControllerList.Add(this);
		}
		thisGameObject.SetActiveRecursively(false);
	}
	
	/** Call this function from outside to play sprite animation */
	public void StartAnim(){
        thisGameObject.SetActiveRecursively(true);
				
		// Each cell's fraction of the texture in UV units. For example, 4 columns and 2 rows give
		// (0.25, 0.5).
		cellSize = new Vector2(1f/colCount,1f/rowCount);
		totalCellCount = rowCount * colCount;
		
		endFrameIdx = startFrameIdx + frameCount - 1;
		
		sinceStartTime = 0f;
		rowNumber = 0;
		colNumber = 0;
		
		isPlaying = true;
		
		// Applies the first frame now so the renderer never shows an old offset.
		SetSpriteAnimation();
		thisTransform.LookAt(targetCameraTransform);
		thisTransform.Rotate(new Vector3(90f,0f,0f));

        targetRenderer.enabled = true;
	}
	
	void Hide(){
	}
	
	
	void SetSpriteAnimation(){
		sinceStartTime += Time.deltaTime;

		// The frame comes from total elapsed time, not a per-frame counter, so dropped frames skip
		// cells. For example, 0.35 s at 10 fps from start 2 gives frame 5.
		currentFrameIdx = (int)(sinceStartTime*fps+startFrameIdx);
		
		if(currentFrameIdx > endFrameIdx){
			if(isOneShot){
                if (onAnimEnd == EndActions.Hide)
                {
                    isPlaying = false;
                    thisGameObject.SetActiveRecursively(false);
                    targetRenderer.enabled = false;
                }
                else if (onAnimEnd == EndActions.WorkOut)
                {
                    WorkOut();
                }
			}else{
				// Looping wraps the frames past the start modulo frameCount, e.g. start 2 with 5
				// frames goes from 6 back to 2.
				currentFrameIdx = (currentFrameIdx - startFrameIdx) % frameCount + startFrameIdx;
			}
		}

		// Rows count from the top while UV v counts from the bottom, hence 1 - cellSize.y -
		// row*cellSize.y. Frame 5 on a 4x2 grid gives col 1, row 1, and offset (0.25, 0).
		int col = currentFrameIdx % colCount;
		int row = currentFrameIdx / colCount;

		offset = new Vector2( (col+colNumber)*cellSize.x, 1f-cellSize.y-((row+rowNumber)*cellSize.y) );
		
		targetRenderer.material.SetTextureOffset("_MainTex",offset);
		targetRenderer.material.SetTextureScale("_MainTex",cellSize);
	}
}
