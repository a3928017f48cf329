/*
 * Shows one spin item as a picture and a name label. The first Type assignment creates both from
 * prefabs as children of this object, drawn by RenderCamera, so that camera must be set and Awake
 * must have run first. Every assignment then plays the animation named after the type and sets the
 * label from Global.spinItemNames.
 */
using UnityEngine;

public class SpinItem : MonoBehaviour
{
	SpriteText spinItemLabel;
	public GameObject spinItemPicturesPrefab;
	public GameObject spinItemLabelPrefab;
	PackedSprite spinItemPictures;

	public int Index{get;set;}
	public Camera RenderCamera{get;set;}

	Global.SpinItemTypes type;
	public Global.SpinItemTypes Type{
		get{ return type;}
		set{
			if(spinItemPictures == null){
				spinItemPictures = ((GameObject)Instantiate(spinItemPicturesPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				spinItemPictures.renderCamera = RenderCamera;
				spinItemPictures.transform.parent = thisTransform;
				spinItemPictures.transform.localPosition = new Vector3(0,0,-1f);
				spinItemPictures.StopAnim();
				// This still shows the previous type; the lines after the block replace it with
				// the new value.
				spinItemPictures.PlayAnim(type.ToString());
							
				spinItemLabel = ((GameObject)Instantiate(spinItemLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
				spinItemLabel.renderCamera = RenderCamera;
				spinItemLabel.transform.parent = thisTransform;
				spinItemLabel.transform.localPosition = new Vector3(0,-30,-2f);
				spinItemLabel.Text = Global.spinItemNames[(int)type];
			}
			
			type = value;
				
			spinItemPictures.StopAnim();
			spinItemPictures.PlayAnim(type.ToString());
			
			spinItemLabel.Text = Global.spinItemNames[(int)type];
		}
	}
	
	// For caching Transform & GameObject
	public GameObject thisGameObject;
	public Transform thisTransform;
	
	protected void Awake(){
		thisGameObject = gameObject;
		thisTransform = transform;
	}
}
