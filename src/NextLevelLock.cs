/*
 * On start, shows whether the next level is playable. If it is, a text label is left alone and any
 * other object is moved 100 units along negative z. If not, a text label turns dark green.
 */
using UnityEngine;

public class NextLevelLock : MonoBehaviour {
    
    // Use this for initialization
	void Start () {
        if(IsNextLevelValid())
        {
         	if(GetComponent<TextMesh>()){
				return;
			}else{
				transform.position -= Vector3.forward*100;
			}
        }
        else
        {
            if (GetComponent<TextMesh>())
            {
                GetComponent<TextMesh>().color = new Color(0, .25f, 0);
            }
        }
	}
	bool IsNextLevelValid()
    {
        // Uses the same test as NextLevelButton.
        if (LevelUnlockLogic.LevelNames != null && LevelUnlockLogic.GetCurrentLevel() + 1 < LevelUnlockLogic.maxLevels && LevelUnlockLogic.IsLevelUnlocked(LevelUnlockLogic.GetCurrentLevel() + 1))
            return true;

        return false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
