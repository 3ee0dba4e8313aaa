/*
 * Slides a piece to a grid cell over a given time, setting its grid coordinates before the slide
 * and a shared completion flag after it; starting a new move cancels one still running.
 */
using UnityEngine;
using System.Collections;

public class PieceMovable : MonoBehaviour 
{
	private PieceGame gmPiece;
	private IEnumerator moveCoroutine;
	
	void Awake () 
	{
		gmPiece=GetComponent<PieceGame>();
	}
	
	public void Move(int newX,int newY,float theTime)
	{
		if(moveCoroutine!=null)
		{
			StopCoroutine(moveCoroutine);
		}
		moveCoroutine=MoveMyCoroutine(newX,newY,theTime);
		StartCoroutine(moveCoroutine);
	}

	public IEnumerator MoveMyCoroutine(int newX,int newY,float theTime)
	{
		DataPreferance.isSwipedPieceMovingCompleted=false;
		gmPiece.X=newX;
		gmPiece.Y=newY;
		Vector3 startPos=transform.position;		//transform=gameObject.transform
		Vector3 endPos=gmPiece.GridRef.GetWorldPosition(newX,newY);
		// With theTime zero the loop is skipped and the piece snaps to endPos.
		for(float t=0;t<1*theTime;t+=Time.deltaTime)
		{
			gmPiece.transform.position=Vector3.Lerp(startPos,endPos,t/theTime);
			yield return 0;
		}
		gmPiece.transform.position=endPos;	//To solve 0.001 difference
		DataPreferance.isSwipedPieceMovingCompleted=true;
	}
}
