/*
 * Keeps count of how many of this building's blocks are still undamaged or not fully damaged.
 * Block instances lower the public counters and remove themselves from the spawnable-window list
 * when hit. A coroutine polls these counters every half second. When no partly intact block is
 * left, it disables the three trigger colliders, releases the player if they are near, starts the
 * shake and sink coroutines, spawns collapse effects and awards points. Once sunk, the building
 * spawns a tree and deactivates its parent. createBuildingColliders must have filled colObjArray
 * before the collapse, because the collapse loops over that array.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

#pragma warning disable 0618

public class Building : MonoBehaviour
{
    private enum colliderType{
        SX, INT, DX
    }

    /// <summary>
    /// Indexed by (int)colliderType to name the colliders, so its order must match the enum: SX=0,
    /// INT=1, DX=2.
    /// </summary>
    string[] colliderTypeArray = {"SX","INT","DX"};

    /// <summary>
    /// Block lowers this on a block's first hit. Once it is 2 or less, every poll withdraws the
    /// building from spawning.
    /// </summary>
    public int notDamagedBlocksNum;
    /// <summary>
    /// Block lowers this when a block reaches its maximum damage. At 0 it triggers demolition; at 1
    /// or 2 the remaining blocks get the last block effect.
    /// </summary>
    public int notFullDamagedBlocksNum;
    public Vector3 dimPalazzo;

    //Palace active area index to inform GameLogic when a palace is destroyed
    public int nArea;
    
    System.Random rnd;

    /// <summary>
    /// Makes demolition run once, even though the polling loop never ends.
    /// </summary>
    bool demolished;

    //Aggressor colliders are instatiated or activated automatically
    private  GameObject[] colObjArray;

    private List<Block> notDamagedWindowsList;

    //Destroy explosion of this building, stored to destroy it when building falls
    GameObject explodeFX;

    void Awake()
    {
        // Created in Awake so the list exists before any Start method runs.
        notDamagedWindowsList = new List<Block>();
    }

    public void addSpawnableWindow(Block windowBlock){
        notDamagedWindowsList.Add(windowBlock);
    }
    public void removeSpawnableWindow(Block windowBlock){
        notDamagedWindowsList.Remove(windowBlock);
    }
    /// <summary>
    /// Returns the live list, not a copy, so callers see later removals.
    /// </summary>
    public List<Block> getSpawnableWindows(){
        return notDamagedWindowsList;
    }

    void Start()
    {     
        StartCoroutine (checkForDestroyBuilding ());
    }

    IEnumerator checkForDestroyBuilding()
    {
        while (true) {
            yield return new WaitForSeconds (.5f);

			if (notFullDamagedBlocksNum <= 0 && !demolished) {
				demolished = true;
				
				//Disable building colliders
				foreach(GameObject col in colObjArray){
					col.SetActive(false);
				}

                float playerXpos = GameLogicStatic.mainPlayerContainer.transform.position.x;
                // Example: dimPalazzo.x = 10 gives halfSize 8, so the player is released within 8
                // units of the building's x, which is 3 units beyond each wall.
                float halfSize = dimPalazzo.x / 2 + 3;
                if (playerXpos > transform.position.x - halfSize &&
                    playerXpos < transform.position.x + halfSize)
                {
                    GameLogicStatic.mainPlayerContainer.GetComponent<PlayerControl>().sganciaDaPalazzo(true);
                }

				destroyBuilding ();
                GameLogicStatic.points += 100;
                GameLogicStatic.currentGameLogic.UpdatePlayerPointsUI();
			}
			else{
				//Show the last block effect on the remaining damageable blocks
				if(notFullDamagedBlocksNum <= 2){
					// Repeating this on every poll is harmless, because ShowLastBlockEffect
					// returns early once a block has shown the effect.
					foreach(Block blockObj in getDamageableBlocks(notFullDamagedBlocksNum)){
						blockObj.ShowLastBlockEffect();
					}
				}
			}

			//Disable building spawning on window
			if(notDamagedBlocksNum <= 2){
                GameLogicStatic.currentGameLogic.removeBuldingForSpawning(this, nArea);
            }
        }
    }

    private void destroyBuilding(){
        // horzShake loops forever and ends only when the object is deactivated at the end of
        // vertDemolition.
        StartCoroutine (horzShake (0.05f,1.5f));
	    StartCoroutine (vertDemolition (0.05f,1.2f));

        AudioSource source = GameLogicStatic.currentGameLogic.PlaySound("crollo");
        source.volume = 0.8f;

        //Effetto di crollo & crepe
        GameObject explosionPref = ObjectPool.shared.resourcesPool["CadutaPalazzo_Def"].gameObject;
        // Kept in a field so vertDemolition can destroy it after the building has sunk.
        explodeFX = Instantiate(explosionPref);
        explodeFX.transform.localPosition = Vector3.zero;
        explodeFX.transform.position = new Vector3(transform.position.x,transform.position.y+1.8f,transform.position.z-7.3f);
        GameObject crepaPref = ObjectPool.shared.resourcesPool["CrepaPalazzo"].gameObject;
        GameObject crepa = Instantiate(crepaPref);
        crepa.transform.localPosition = Vector3.zero;
        crepa.transform.position = new Vector3(transform.position.x,transform.position.y+1.4f,transform.position.z-8);
    }

    IEnumerator horzShake(float secBetweenShakes, float shakeAmount = 1){
        while(true){
            this.transform.Translate(shakeAmount, 0, 0);
            // Flipping the sign makes the building alternate between two x positions, for example
            // +1.5 then -1.5.
            shakeAmount *= -1;
            yield return new WaitForSeconds(secBetweenShakes);
        }
    }

    IEnumerator vertDemolition(float delayAfterEachStep, float vertStepAmount = 1){
        //Move palace down to y = -dimPalazzo.y
        while(transform.localPosition.y > -dimPalazzo.y){
            // Example: with dimPalazzo.y = 12, a step of 1.2 and a start at local y 0, the
            // building takes 10 steps, 0.05 s apart, to reach -12.
            this.transform.Translate(0, -vertStepAmount, 0);
            yield return new WaitForSeconds(delayAfterEachStep);
        }

        //Generate tree
        GameObject alberelloRes = ObjectPool.shared.resourcesPool["OffsetTree"].gameObject;
        GameObject alberelloObj = Instantiate<GameObject>(alberelloRes);
        // The tree and the leaf effect are parented to the grandparent, so they stay active after
        // the parent is deactivated below.
        alberelloObj.transform.parent = this.transform.parent.parent;
		alberelloObj.transform.position = this.transform.parent.position;


		GameObject effettoFoglieRes = ObjectPool.shared.resourcesPool["TreeEffect"].gameObject;
		GameObject effettoFoglieObj = Instantiate<GameObject>(effettoFoglieRes);
		effettoFoglieObj.transform.parent = this.transform.parent.parent;
		effettoFoglieObj.transform.position = this.transform.parent.position;
        
        AudioSource source = GameLogicStatic.currentGameLogic.PlaySound("esceAlbero");
        source.volume = 0.5f;

        //Deactivate building object (parent of this object)
        gameObject.transform.parent.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(explodeFX);
    }

    public void createBuildingColliders(GameObject collidersContainer){
        
        // The colliders are stored in SX, INT, DX order for the loop in checkForDestroyBuilding
        // that disables them.
        colObjArray = new GameObject[3];

        // dimPalazzo sets every box size, so it must be set before this call.
        if(dimPalazzo == Vector3.zero){
            Debug.LogError("Bisogna impostare la variabile dimPalazzo ad un vettore non nullo \nprima di richiamare createBuildingColliders!");
            return;
        }

        colObjArray[0] = createBuildingColliderAsChildOf(collidersContainer, colliderType.SX);
        colObjArray[1] = createBuildingColliderAsChildOf(collidersContainer, colliderType.INT);
        colObjArray[2] = createBuildingColliderAsChildOf(collidersContainer, colliderType.DX);
    }

    private GameObject createBuildingColliderAsChildOf(GameObject parentObj, colliderType ctype){
        // The new object starts at the scene root until it is reparented further down.
        GameObject collider = new GameObject();
        collider.name = "colliderAggr" + colliderTypeArray[(int)ctype];

        collider.AddComponent<BoxCollider>();
        BoxCollider box = collider.GetComponent<BoxCollider>();
        box.isTrigger = true;
        switch(ctype){
            case colliderType.SX :
                    // Example: dimPalazzo (10,12,4) gives SX a centre of (-6,6,0) and a size of
                    // (2,12,19), spanning x -7 to -5, just outside the left wall. DX mirrors this
                    // at +6. INT spans x -2.5 to 2.5 inside the building.
                    box.center = new Vector3(-dimPalazzo.x/2 - 1, dimPalazzo.y/2 , 0);
                    box.size = new Vector3(2, dimPalazzo.y, dimPalazzo.z + 15);
            break;
            case colliderType.INT :
                    box.center = new Vector3(0 , dimPalazzo.y/2, 0);
                    box.size = new Vector3(dimPalazzo.x - 5, dimPalazzo.y, dimPalazzo.z + 15);
            break;
            case colliderType.DX :
                    box.center = new Vector3(dimPalazzo.x/2 + 1, dimPalazzo.y/2 , 0);
                    box.size = new Vector3(2, dimPalazzo.y, dimPalazzo.z + 15);
            break;
        }
        
        collider.transform.parent = parentObj.transform;
        collider.transform.localPosition = Vector3.zero;

        return collider;
    }

    /// <summary>
    /// Walks two levels of children, containers then blocks, in hierarchy order. It collects active
    /// blocks until it has howMany of them. Any slots it cannot fill stay null.
    /// </summary>
    Block[] getDamageableBlocks(int howMany){
        Block[] returnedBlocksArray = new Block[howMany];
        Block block;
        int returnIndex = 0;
        foreach(Transform block_z_container in transform){
            foreach(Transform blockTransf in block_z_container){
                if(blockTransf.gameObject.activeSelf){
                    block = blockTransf.GetComponent<Block>();
                    // A damaged Block deactivates itself and adds a replacement sibling, so the
                    // activeSelf check above skips replaced blocks. The value 2 matches Block's
                    // maxDamage.
                    if(block.damage < 2){
                        returnedBlocksArray[returnIndex++] = block;
                        if(returnIndex == howMany)
                            return returnedBlocksArray;
                    }
                }
            }
        }
        return returnedBlocksArray;
    }
}
