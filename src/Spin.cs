/*
 * Runs a prize wheel. spin(int) takes payment as a ticket, a rewarded ad or diamonds. spin() then
 * picks the prize with a weighted roll before any animation plays. It starts a chain of
 * coroutines: countSpin lights random cells of roll, then effectFinishSpin settles on the prize
 * cell and blinks it. Last, spinFinish shows the reward popup and grants the reward. The isSpin
 * flag blocks new payments until spinFinish clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using LormeTix.Bridge;

public class Spin : MonoBehaviour {
	public Transform roll;
	public GameObject spinReward;
	/// <summary>
	/// Set true once payment succeeds and cleared only in spinFinish, so repeated taps during an
	/// animation are ignored.
	/// </summary>
	bool isSpin;
	// Use this for initialization
	void Start () {
		isSpin=false;
	}
	
	public void spin (int k){
		if(isSpin==false){
			// k picks the payment: 1 spends a stored ticket, 0 watches a rewarded ad, 2 spends
			// diamonds; any other value does nothing.
			if(k==1){
				if(SaveGame.instance.getKey(StaticVar.keySaveGame[11],0)>0){
					isSpin=true;
					SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[11],0)-1,StaticVar.keySaveGame[11]);
					UIController.instance.setTicket();
					spin();
				}else{
					UIController.instance.openShopItem("1");
				}
			}else if(k==0){
				UnityEvent myEvent = new UnityEvent();
				// With an ad, isSpin is set inside the listener, so the spin starts only if the
				// event handed to ShowRewardedAd is invoked.
				myEvent.AddListener( () => {
					isSpin = true;
					spin();
				} );

				bool result = BridgeController.instance.ShowRewardedAd (myEvent, null);

				if (result == true) {
					GameplayController.instance.watchVideoFinish ();
				}
			}else if(k==2){
				// The && short-circuits, so setDiamond deducts only after checkDiamond passes.
				if(SaveGame.instance.checkDiamond(StaticVar.costTicket) && SaveGame.instance.setDiamond(-StaticVar.costTicket)){
					isSpin=true;
					spin();
				}else{
					UIController.instance.openShopDiamond();
				}
			}	
		}
	}

	public void spin(){
		MissionController.instance.eventDailyMission(8,1);
		// The roll yields 0..99. Prize 0 covers 10 values (10%), and prizes 1 to 5 cover 18 values
		// each (18%); for example, j=30 falls in 28..45 and gives prize 2.
		int j = Random.Range(0,10000)%100;
		if(j<10){
			j=0;
		}else if(j<28){
			j=1;
		}else if(j<46){
			j=2;
		}else if(j<64){
			j =3;
		}else if(j<82){
			j=4;
		}else if(j<100){
			j=5;
		}
		roll.GetChild (0).GetChild (0).gameObject.SetActive(true);
		// The integer Range excludes 10, so there are 36 to 54 flicker steps, starting from cell
		// 0.
		StartCoroutine(countSpin(Random.Range(6,10)*6,0,j));
	}
	public void spinFinish(int i ){
		Transform rewardList=spinReward.transform.GetChild(0).GetChild(0).GetChild(1);
		foreach(Transform child in rewardList){
			child.gameObject.SetActive(false);
		}
		// The prize index also indexes the popup's reward icons, so their order must match the
		// wheel cells.
		rewardList.GetChild(i).gameObject.SetActive(true);
		spinReward.SetActive(true);
		SoundController.instance.turnOnMusic(11);
		UIController.instance.popupScale(spinReward.transform.GetChild(0).gameObject,new Vector2(0,0));
		isSpin=false;
		// One second later, rollReset clears every cell's highlight and scale.
		Invoke("rollReset",1);
		// Prize 0 grants 20 diamonds directly; prizes 1 to 5 go through rewardItem.
		if(i==0){
			SaveGame.instance.setDiamond(20);
		}else if(i==1){
			rewardItem(i);
		}else if(i==2){
			rewardItem(i);
		}else if(i==3){
			rewardItem(i);
		}else if(i==4){
			rewardItem(i);
		}else if(i==5){
			rewardItem(i);
		}

	}
	public void rewardItem(int i){
		// Prizes 2, 3 and 5 add 60 to their saved count; prizes 1 and 4 add 1 and refresh the top
		// display.
		int num = 60;
		if(i==5){
			SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[16],0)+num,StaticVar.keySaveGame[16]);
			Debug.Log("buyItem  "+i);
		}else if(i==4){
			SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[19],0)+1,StaticVar.keySaveGame[19]);
			GameplayController.instance.setTopCenter();
			Debug.Log("buyItem  "+i);
		}else if(i==3){
			SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[14],0)+num,StaticVar.keySaveGame[14]);
			Debug.Log("buyItem  "+i);
		}else if(i==2){
			SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[15],0)+num,StaticVar.keySaveGame[15]);
			Debug.Log("buyItem  "+i);
		}else if(i==1){
			SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[18],0)+1,StaticVar.keySaveGame[18]);
			GameplayController.instance.setTopCenter();
			Debug.Log("buyItem  "+i);
		}
	}
	public void rollReset(){
		for(int i=0;i<roll.childCount;i++){		
			roll.GetChild (i).GetChild (0).gameObject.SetActive (false);
			// Each cell uses child 0 as its highlight and child 2 as its scaled icon.
			roll.GetChild(i).GetChild(2).localScale=new Vector3(1f,1f,1f);
		}
	}

	public IEnumerator countSpin(int steps , int lastCell,int prize){
		yield return new WaitForSeconds(0.1f);
		// Each step highlights a random cell. The landing cell is chosen by prize, not by this roll.
		int cell = Random.Range(0,100)%roll.childCount;

		// lastCell is the cell lit on the previous step. The first call passes 0.
		roll.GetChild (lastCell).GetChild (0).gameObject.SetActive (false);
		roll.GetChild(lastCell).GetChild(2).localScale= new Vector3(1f,1f,1f);

		roll.GetChild (cell).GetChild (0).gameObject.SetActive (true);
		SoundController.instance.turnOnMusic(14);
		roll.GetChild(cell).GetChild(2).localScale= new Vector3(1.2f,1.2f,1f);
		lastCell=cell;
		steps--;
		if(steps>0){
			// Each step starts a new coroutine instead of looping, so steps are spaced 0.1 seconds
			// apart.
			StartCoroutine(countSpin(steps,lastCell,prize));
		}else{
			StartCoroutine(effectFinishSpin(prize,lastCell));
		}
	}
	public IEnumerator effectFinishSpin(int prize ,int lastCell){
		float k = 0.2f;
		yield return new WaitForSeconds(0.05f);

		roll.GetChild (lastCell%roll.childCount).GetChild (0).gameObject.SetActive (false);
		roll.GetChild(lastCell).GetChild(2).localScale= new Vector3(1f,1f,1f);

		roll.GetChild (prize%roll.childCount).GetChild (0).gameObject.SetActive (true);
		roll.GetChild(prize).GetChild(2).localScale= new Vector3(1.35f,1.35f,1f);

		// Five blinks with waits of k/l: 0.2, 0.1, about 0.067, 0.05 and 0.04 seconds, each used
		// twice, about 0.91 seconds in all, so the blinking speeds up.
		for(int l=1;l<6;l++){
			yield return new WaitForSeconds(k/l);
			SoundController.instance.turnOnMusic(14);
			roll.GetChild (prize%roll.childCount).GetChild (0).gameObject.SetActive (false);
			yield return new WaitForSeconds(k/l);
			roll.GetChild (prize%roll.childCount).GetChild (0).gameObject.SetActive (true);
		}
		spinFinish (prize);
	}
}
