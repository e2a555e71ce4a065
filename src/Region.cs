/*
 * Models an axis-aligned rectangle on the XZ plane, with y always 0, and supports containment
 * tests, clamping and random sampling. The constructor computes the center, corners and size once,
 * and nothing changes them afterwards. Inside and Clamp treat top as the lower z bound and bottom
 * as the upper one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Region {
	public enum RegionModifier {
		HalfSize,
		Normal
	}
	
	protected float left, right, bottom, top,width,height;
	protected Vector3 center;
	protected int id;
	protected Vector3 bottomLeft,bottomRight,topLeft,topRight;
	protected List<Vector3> corners;
	
	/// <summary>
	/// The default region has every bound at zero and id -1, so Inside accepts only x 0, z 0.
	/// </summary>
	public Region():this(0.0f,0.0f,0.0f,0.0f,-1) {
	}
	public Region(float left, float top, float right, float bottom):this(left,top,right,bottom,-1){
	}
	
	public Region(float left, float top, float right, float bottom,int id) {

		this.top = top;
		this.right = right;
		this.left = left;
		this.bottom = bottom;
		this.id = id;
		
		//calculate the center
		center = new Vector3((left + right) * 0.5f,0,(top + bottom) * 0.5f);
		
		bottomLeft = new Vector3(left,0,bottom);
		bottomRight = new Vector3(right,0,bottom);
		topLeft = new Vector3(left,0,top);
		topRight = new Vector3(right,0,top);
		
		// The corners run bottomLeft, topLeft, topRight, bottomRight, and Corners() returns this
		// same list.
		corners = new List<Vector3> {
			bottomLeft,topLeft,topRight,bottomRight
		};
		
		// Abs keeps width and height non-negative whatever order the bounds come in, and the
		// HalfSize test in Inside uses these cached values.
		width = Mathf.Abs(right - left);
		height = Mathf.Abs(bottom - top);
	}
	
	public Vector3 Clamp(Vector3 pos, float margin) {
		// A point inside is returned unchanged, so the margin applies only to outside points. With
		// left -50, right 50 and margin 2, an outside x of 60 becomes 48, while an inside point at
		// x 49 stays at 49.
		if(Inside(pos)) {
			return pos;
		}
		pos.x = Mathf.Clamp(pos.x, left + margin, right - margin);
		pos.z = Mathf.Clamp(pos.z, top + margin, bottom - margin);
		return pos;
	}
	
	public bool Inside(Vector3 pos) {
		return Inside(pos,RegionModifier.Normal);
	}
	
	///return true if the given position lies inside the region. The HalfSize modifier
	///contracts the region boundaries by a quarter of its width and height on each side
  public bool Inside(Vector3 pos, RegionModifier r)
  {
  		if(r == RegionModifier.Normal) {
	  		return (pos.x >= left) && (pos.x <= right) &&
	             (pos.z >= top) && (pos.z <= bottom);
  		}else {
  			// With left -20 and right 20, width is 40 and hWidth is 10, so x must lie strictly
  			// between -10 and 10, the middle half of the region.
  			float hWidth = width * 0.25f;
  			float hHeight = height * 0.25f;
  			return (pos.x > left + hWidth) && (pos.x < right - hWidth) &&
	             (pos.z > top + hHeight) && (pos.z < bottom - hHeight);
  		}
  }
  
  public Vector3 GetRandomPosition() {
  	return new Vector3(utils.RandInRange(left,right),0,utils.RandInRange(top,bottom));
  }
  
  public float Top () { return top; }
  public float Bottom () { return bottom; }
  public float Left () { return left; }
  public float Right () { return right; }
	
  ///calculates and returns the width of the region
  public float Width()
  {
  	return Mathf.Abs(right - left);
  }

  ///calculates and returns the height of the region
  public float Height()
  {
  	return Mathf.Abs(top - bottom);
  }
  
  public float Length() {
  	return Mathf.Max(Width(),Height());
  }
  
  public float Breadth() {
  	return Mathf.Min(Width(),Height());
  }

  ///returns the center of the region
  public Vector3 Center() {return center;}
  public Vector3 TopCenter() {
  	return new Vector3(center.x,0,top);
  }
  public Vector3 BottomCenter() {
  	return new Vector3(center.x,0,bottom);
  }
  public Vector3 BottomLeft(){
  	return bottomLeft;
  }
  public Vector3 BottomRight(){
  	return bottomRight;
  }
  
  public Vector3 TopLeft() {
  	return topLeft;
  }
  public Vector3 TopRight(){
  	return topRight;
  }
  
  public List<Vector3> Corners() { return corners; }
  
  public int ID() {return id;}
}
