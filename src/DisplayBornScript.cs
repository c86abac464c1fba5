/*
 * Shows one bone-pack purchase entry chosen by buyId and starts a Google Play in-app purchase when
 * exchange is called. While enabled, Update rewrites the money label and the pack's count, price
 * and bonus labels every frame from three parallel static tables.
 */
using UnityEngine;

public class DisplayBornScript : MonoBehaviour {

	public UILabel dispMoney;
	public int buyId;
	private bool isRefresh;
	/// <summary>
	/// Parallel tables indexed by buyId 0 to 5 give the bones, the yen price and the bonus shown.
	/// Example: buyId 1 shows "400ボーン", "¥300" and "+40ボーンお得"; a bonus of 0 shows an empty label.
	/// </summary>
	public static int[] num = new int[] {120,400,720,1140,1440,7440};	
	public static int[] price = new int[] {100,300,500,800,1000,5000};
	public static int[] omake = new int[] {0,40,120,180,240,1440};
	
	void OnEnable(){
		isRefresh = true;
	}
	
	void OnDisable(){
		isRefresh = false;
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if (isRefresh) {
			refresh();
		}
	}
	
	private void refresh(){
		dispMoney.text = MyPrefs.data.money.ToString();
		transform.Find ("Btn/Num").GetComponent<UILabel>().text = num[buyId] + "ボーン";
		transform.Find ("Btn/Price").GetComponent<UILabel>().text =  "¥" + price[buyId];
		transform.Find ("Btn/Txt").GetComponent<UILabel>().text = omake[buyId] == 0 ? "" : "+" + omake[buyId] + "ボーンお得";
		transform.Find ("Btn").GetComponent<UISprite>().color = Color.white;
		transform.Find ("Btn").GetComponent<UIButton>().enabled = true;
		transform.Find ("Btn/Price").GetComponent<UILabel>().color = Color.white;
	}

	public void exchange(){
		// Each buyId 0 to 5 maps to one product id, and any other value starts no purchase. This
		// only starts the purchase flow; money is not changed here.
		switch(buyId){
			case 0:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.120bones");
				break;
			case 1:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.400bones");
				break;
			case 2:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.720bones");
				break;
			case 3:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.1140bones");
				break;
			case 4:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.1440bones");
				break;
			case 5:
				GoogleIAB.purchaseProduct("jp.ne.dorsalin.android.game.meisan.7440bones");
				break;
		}
		
	}
}
