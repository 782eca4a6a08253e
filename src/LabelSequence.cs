/*
 * Lays a row of labels out left to right from the first label's x, and gets or sets their colors
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelSequence : MonoBehaviour {

	public UILabel[]	sequenceLabels_;

	public void RefreshContents(List<string> textList){
		
		// Each label sits after the width times scale of the labels before it. Widths 30 and 50 at
		// scale 1 put the labels at startX, startX+30 and startX+80.
		float offset = 0.0f;
		float startX = sequenceLabels_[0].transform.localPosition.x;
		for (int i = 0; i < sequenceLabels_.Length; i++){
						
						UILabel tlabel = sequenceLabels_[i];
						
						// With a null list the texts stay as they are and only the positions are
						// recomputed.
						if (textList != null)
						tlabel.text = textList[i];
						
						
						Vector3 pos = tlabel.transform.localPosition;
						pos.x = startX + offset;
						
						tlabel.transform.localPosition = pos;
						
						offset += tlabel.relativeSize.x * tlabel.transform.localScale.x;
		}
		
		
	}

	/// <summary>
	/// colors needs one entry per label, matched by index.
	/// </summary>
	public void RefreshColor(List<Color> colors){
			for (int i=0;i<sequenceLabels_.Length;i++){
					UILabel tlabel = sequenceLabels_[i];
					tlabel.color = colors[i];
			}

	}

	public List<Color> GetColors(){
			List<Color> temp = new List<Color>();
			for (int i=0;i<sequenceLabels_.Length;i++){
					UILabel tlabel = sequenceLabels_[i];
					temp.Add(tlabel.color);
			}
			return temp;
	}


}
