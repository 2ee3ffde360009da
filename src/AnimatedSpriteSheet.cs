/*
 * Plays a sprite-sheet animation by sliding the main texture's UV offset across a grid of tiles.
 * ChangeAnimation runs at Start and on OnViewChange. It picks the entry whose materialName occurs
 * in the current material's name, or the first entry if none matches. It then sets the texture
 * scale to one tile, resets the frame cursor and applies any scale override. Update turns elapsed
 * level time and fps into a frame index and advances the column/row cursor each time that index
 * changes. At the end the cursor either wraps to the start or, when reverse is set, runs
 * backwards.
 */
using UnityEngine;
using MagePathLib;

[System.Serializable]
public class AnimatedSprite
{
	public string materialName;
	public int uvTileX = 1;
	public int uvTileY = 1;
	public int fps = 10;
	public Vector3 scaleChange;
	public bool reverse;
}

public class AnimatedSpriteSheet : MonoBehaviour {
	
	public AnimatedSprite[] animations;
	private AnimatedSprite currentAnimation;
	
	private Vector2 size;
	private float currentX;
	/// <summary>
	/// Rows count from 1 at the top, because the offset's y is 1 - size.y * currentY.
	/// </summary>
	private float currentY = 1;
	
	private int lastIndex = -1;
	private bool playForward = true;
	
	void Start(){
		ChangeAnimation();
	}
	
	public void OnViewChange(){
		ChangeAnimation();
	}
	
	public void  ChangeAnimation (){
		
		if(animations.Length == 0){
			return;
		}
		
		currentAnimation = animations[0];
		foreach(AnimatedSprite animation in animations){
			if(renderer.material.name.Contains(animation.materialName)){
				currentAnimation = animation;
				break;
			}
		}
		
		size = new Vector2(1.0f / currentAnimation.uvTileX, 1.0f / currentAnimation.uvTileY);
		renderer.material.SetTextureScale("_MainTex", size);
		
		lastIndex = -1;
		playForward = true;
		
		currentX = 0.0f;
		currentY = 1;
		
		if(currentAnimation.scaleChange != Vector3.zero){
			transform.localScale = currentAnimation.scaleChange;
		}
		
	}
	
	void Update (){
		
		// With no animations ChangeAnimation sets none, and nothing is played.
		if(currentAnimation == null){
			return;
		}
		
		// The index only detects that a new frame is due; the shown tile comes from the cursor.
		// For example, with 4x2 tiles at 10 fps, 0.35 s gives 3 % 8 = 3.
		int index = ((int)(Time.timeSinceLevelLoad * currentAnimation.fps)) % (currentAnimation.uvTileX * currentAnimation.uvTileY);
		if (index != lastIndex) {
			
			// With 4x2 tiles and the cursor at column 1, row 1, the offset is (0.25, 0.5), which
			// is the second tile of the top row.
			Vector2 offset = new Vector2(currentX * size.x, 1.0f - size.y * currentY);
			renderer.material.SetTextureOffset ("_MainTex", offset);
			
			if(playForward){
				currentX ++;
				
				// This is true once currentX reaches uvTileX, one past the last column.
				if(currentX / currentAnimation.uvTileX == 1){
					if(currentY / currentAnimation.uvTileY == 1){
						
						if(currentAnimation.reverse){
							// This steps back to the second-to-last column, so the last frame is
							// not shown twice when playback turns around.
							currentX -= 2;
							playForward = false;
						}else{
							currentY = 1;
							currentX = 0;
						}
					}else{
						currentX = 0;
						if(currentAnimation.uvTileY != 1){
							currentY ++;
						}
					}
				}
			}else{
				currentX --;
				
				if(currentX < 0){
					
					if(currentY == 1){
						// Back at the first row's start, forward play resumes from column 1, so
						// column 0 is not repeated.
						currentX = 1;
						playForward = true;
					}else{
						currentX = currentAnimation.uvTileX-1;
						if(currentAnimation.uvTileY != 1){
							currentY --;
						}
					}
				}
			}
			
			lastIndex = index;
		}
		
	}
	
}
