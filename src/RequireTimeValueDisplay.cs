using UnityEngine;

/// <summary>
/// Show the gold, bronze or silver award time required, 
/// if no award exists then no time is present
/// </summary>
public class RequireTimeValueDisplay : MonoBehaviour {
	
	public enum awardType {
		gold = 0,
		silver,
		bronze
	};
	
	public awardType type = awardType.gold;
	
	private TextMesh text;
	
	// Use this for initialization
	void Start () {
		text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		float desiredTime = 0;
		switch (type) {
			case awardType.gold:
				desiredTime = LevelUnlockLogic.GetGoldLevelTime(LevelUnlockLogic.GetCurrentLevel());
				break;
		
			case awardType.silver:
				desiredTime = LevelUnlockLogic.GetSilverLevelTime(LevelUnlockLogic.GetCurrentLevel());
				break;
			
			case awardType.bronze:
				desiredTime = LevelUnlockLogic.GetBronzeLevelTime(LevelUnlockLogic.GetCurrentLevel());
				break;		
		}
		
		
		// Award times above 990 are treated as no award and shown as "--".
		if (desiredTime > 990) {
			text.text = "--";
		} else {
			// Cast to int, so the displayed time is truncated rather than rounded.
			text.text = string.Empty+ (int)desiredTime;
		}
	}
}
