/*
 * A collectible coin. Getting, called through ItemBase, plays a sound and the "2" animation,
 * removes CoinNo from the stage coin list, and adds one to the coin count. In StatusUpdate, unless
 * PlayItemState2 is StageGet, the coin starts chasing the player once within 6 units, moving at 10
 * units per second.
 */
using UnityEngine;

public class Coin : ItemBase {
	public int CoinNo;
	public Script_SpriteStudio_Root ssPartsRoot;

    private bool doMagnet =false;
    
    private float MagnetDistance = 6F;
    
    private float MagnetForce =10F;

    protected override void Getting(){
		DestroyTime = 1;
		SoundManager.PlaySE ("Gimmick096",1,0,false);
        ssPartsRoot.AnimationPlay(ssPartsRoot.IndexGetAnimation("2"));

		//ステージのコインリストから取得したコインを外す
		SingletonMonoBehaviour<GameManager>.Instance.StageCoinList.Remove(CoinNo);

		GameManager.CoinCountUp(1);
	}

    //コイン吸引
    protected override void StatusUpdate(){
        if(GameManager.PlayItemState2 != PlayItem.State.StageGet){
            if(doMagnet){
                transform.position = Vector3.MoveTowards(transform.position, playerObject.transform.position, MagnetForce * Time.deltaTime);
            }else{
                if (Vector3.Distance(playerObject.transform.position,transform.position) <= MagnetDistance){
                    // doMagnet is never cleared, so once the coin is attracted it keeps following
                    // even if the player moves away.
                    doMagnet = true;
                }
            }
        }
    }
}
