using UnityEngine;
using System.Collections.Generic;//for lists

public class LineSmoother : MonoBehaviour {

	/// <summary>
	/// Returns the input points in order, with curve samples between neighbours. Empty input gives
	/// an empty array, and one point gives that point alone.
	/// </summary>
	public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize){
		
		// create animation curves for each of the field in a Vector3
		AnimationCurve vectorCurveX = new AnimationCurve();
		AnimationCurve vectorCurveY = new AnimationCurve();
		AnimationCurve vectorCurveZ = new AnimationCurve();
		
		//keyframe array to hold the keyframes for each of the curves
		Keyframe[] keyframesX = new Keyframe[inputPoints.Length];
		Keyframe[] keyframesY = new Keyframe[inputPoints.Length];
		Keyframe[] keyframesZ = new Keyframe[inputPoints.Length];
		
		//populate keyframes with the input points
		for(int i=0; i<inputPoints.Length; i++){
			//construct keyframe out of time and the value of the vector at x, y, and z
			keyframesX[i] = new Keyframe(i, inputPoints[i].x);
			keyframesY[i] = new Keyframe(i, inputPoints[i].y);
			keyframesZ[i] = new Keyframe(i, inputPoints[i].z);
		}
		
		//save keyframes in their appropriate curves
		vectorCurveX.keys = keyframesX;
		vectorCurveY.keys = keyframesY;
		vectorCurveZ.keys = keyframesZ;
		
		//smooth the curves
		for(int i=0; i<inputPoints.Length; i++){
			//SmoothTangents generates smooth tangents at the specified index in the keyframes based on the neighbouring key frames
			//use 0 as the weighting paramenter tells unity to automatically set Tangent_Out anfd Tangent_In for the keyframe
			//at the given index to make it look smooth
			vectorCurveX.SmoothTangents(i,0f);
			vectorCurveY.SmoothTangents(i,0f);
			vectorCurveZ.SmoothTangents(i,0f);
			
		}
		
		//collection to store the new line
		List<Vector3> smoothLine = new List<Vector3>();
		
		//Loop through the input points and create new points from them
		for(int i=0; i<inputPoints.Length; i++){
			//add the original point to the smoothLine just to be sure(originals won't be put in otherwise)
			smoothLine.Add(inputPoints[i]);
			//if there is another point after the points we are currently looking at
			if(i+1 < inputPoints.Length){
				//calculate the number of sampling points between the two of them
				int numPoints = (int)(Vector3.Distance(inputPoints[i], inputPoints[i+1])/segmentSize);
				//sample in between and add these to the smoothLine
				for(int j=1; j<numPoints; j++){
					//evaluates the x,yand z curves at (j/numPoints + i)
					//in other words samples numPoints, between the keyframe indexes i and i+1
					float evaltime = (float)j/(float)numPoints + i;
					Vector3 evalPoint =  new Vector3(vectorCurveX.Evaluate(evaltime), vectorCurveY.Evaluate(evaltime),vectorCurveZ.Evaluate(evaltime));
					//add the smoothed point to the line
					smoothLine.Add(evalPoint);
					
				}
				
			}
			
		}
		
		//we now have our array of smooth points
		return smoothLine.ToArray();
	}

}
