using UnityEngine;
using System.Collections;
using System;

#pragma warning disable 0618


/// <summary>
/// A window block of a building that takes up to maxDamage punches; each hit replaces this object
/// with the next damaged variant, loaded by name, and disables this one.
/// </summary>
public class Block : MonoBehaviour
{
	const int maxDamage = 2;
	public int damage;

    //Current loaded level, used to get prefab objects
    public string resPathPrefix ;
    //The building this block belongs to
    Building building;

    //Resource name (as for prefabs) of the closed window
    //which is the name of this object without the last character
    //or the name of this object before Clone appears.
    //USED TO LOAD FROM RESOURCES, NOT SETTABLE FROM EDITOR
    string closedWindowName;

    //Resource name (as for prefabs) of the open window
    //which is the name of this object but the second '_' becomes 'O'
    //USED TO SET WINDOW TEXTURE AND LOAD OPEN WINDOW RESOURCE
    string openWindowName;

    //Bonus or powers that can be put on the window
    //when opened
    public GameObject itemOnWindow;

    //State of the window: opened or closed
    bool aperta;

    //Script that contains the UI and the game start logic
    GameLogic gameLogic;
    //Random number generator
    System.Random rnd;

    //Prefab of opened and closed window created by Resources.Load
    //used to update mesh
    GameObject finestraApertaRes;
    GameObject finestraChiusaRes;

    bool punchInCollision;
    bool lastBlock;

    void Start()
    {
        GetComponent<MeshRenderer>().castShadows = true;
        gameLogic = GameLogicStatic.currentGameLogic;
        rnd = GameLogicStatic.rnd;

        building = transform.parent.parent.GetComponent<Building>();

        setWindowsResources();
        StartCoroutine(activateColliderAfter(.2f));
    }

    //Sets the resource names to be used for loading prefabs of windows
    private void setWindowsResources()
    {
        // The name must hold at least two underscores with a character before the second one, or
        // the indexing below fails.
        int undercoreSecondIndex = GameLogicStatic.getNthIndexOf('_', name, 2);

        //Comparing the character before the second underscore to 'O'.
        //If this character is 'O' then this is an open window
        if(name[undercoreSecondIndex-1]=='O'){
            //This object is an open window
            openWindowName = name;
            // Drops the 'O' before the second underscore and the trailing "(Clone)" plus one more
            // character; e.g. "A_BO_x1(Clone)" (length 14, second '_' at 4) keeps "A_B" + "_x" to
            // give "A_B_x".
            closedWindowName = name.Substring(0,undercoreSecondIndex - 1) + 
                name.Substring(undercoreSecondIndex, name.Length - (undercoreSecondIndex+1) - 6); 
                //- 6 before "(Clone)"
        }else{
            //This object is a closed window, clone of a prefab
            //or, it is a closed window placed in the scene at runtime by the scriptable object

            int cloneStringIndex = name.LastIndexOf("(Clone)");
            closedWindowName = name.Substring(0,cloneStringIndex);
            // Inserts 'O' before the second underscore and drops the "(Clone)" suffix plus one
            // more character, so the name must end in "(Clone)".
            openWindowName = 
                name.Substring(0,undercoreSecondIndex) + 
                "O" + 
                name.Substring(undercoreSecondIndex, name.Length - (undercoreSecondIndex+1) - 6); 
                    //- 6 before "(Clone)"
        }
        // Resources are loaded once per block; later calls from FinestraApribile reuse them.
        if(finestraChiusaRes == null)
            finestraChiusaRes = Resources.Load<GameObject>(resPathPrefix + closedWindowName);

        if(finestraApertaRes == null)
			finestraApertaRes = Resources.Load<GameObject>(resPathPrefix + openWindowName);
    }

    //Used by scriptable object to determine if opening the window is
    //possible or must be skipped 
    public bool FinestraApribile()
    {
        // Called before Start may have run, so the names and resources are resolved here too.
        setWindowsResources();

        if (finestraApertaRes != null)
        {
            return true;
        }
        return false;
    }

    //Prevents the punch from being registered in GameLogic since the collider is not yet active
    IEnumerator activateColliderAfter(float sec){
        yield return new WaitForSeconds(sec);
        GetComponent<BoxCollider>().enabled = true;
    }

    public void SetInCollisionWithPunch(bool trueFalse){
        punchInCollision = trueFalse;

        //Reactivate collision with punch 0.2s after collision stops
        //since there may be stutter in collision function
        if(trueFalse) StartCoroutine(removePunchCollisionAfterSec(.2f));
    }
    IEnumerator removePunchCollisionAfterSec(float sec){
        yield return new WaitForSeconds(sec);
        punchInCollision = false;
    }

    void OnCollisionEnter(Collision col)
    {
        Collider colliderImpattato = col.collider;
        // punchInCollision blocks repeated hits from one punch contact until it is cleared 0.2s
        // later.
        if (colliderImpattato.tag == "Punch" &&
            !punchInCollision)
        {
            punchInCollision = true;

            if (damage < maxDamage)
            {
                damage++;

                //Used for choosing the damage sound
                if (damage == 1)
                {
                    // Both counters drop only once per block, at the hit that first reaches that
                    // damage level, so Building can track progress.
                    building.notDamagedBlocksNum--;
                    building.removeSpawnableWindow(this);
                    gameLogic.PlaySound("rompiBlocco_danno1_" + rnd.Next(2));
                    //1st damaged
                }
                else
                if (damage == maxDamage)
                {					
					building.notFullDamagedBlocksNum--;
                    gameLogic.PlaySound("rompiBlocco_danno2_" + "0");
                    //2nd damaged
                }

                //Generate current damaged block
                GameObject blockRes = Resources.Load<GameObject>(resPathPrefix + 
                    this.closedWindowName.Substring(0,closedWindowName.Length - 1) + damage);
				GameObject block = Instantiate<GameObject>(blockRes);

                //Set position and tag
                block.transform.parent = transform.parent;
                block.transform.localPosition = transform.localPosition;
                block.tag = tag;

                block.GetComponent<MeshRenderer>().castShadows = true;

                // If the block is fully damaged it will have only a main material
                // else it will have more materials			
                if (damage == maxDamage)
                {
                    // A fully damaged prefab uses a single material, so only the main shared
                    // material is copied.
                    block.GetComponent<Renderer>().material = GetComponent<Renderer>().sharedMaterial;
                }
                else
                {
                    block.GetComponent<Renderer>().materials = GetComponent<Renderer>().sharedMaterials;
                }

               

                //Block prefabs have at most 2 children: boardinternal and bg
                //only external block have material that needs to be manually changed
                if (block.name[0] != 'F')
                {
                    foreach(Transform child in block.transform){
                        if(child.GetComponent<Renderer>() != null){
                            child.GetComponent<Renderer>().material = GetComponent<Renderer>().material;
                        }
                    }
                }
                // The replacement gets its own Block carrying the damage, so the next hit
                // continues from this level.
                Block newBlock = block.AddComponent<Block>();
				newBlock.damage = damage;
                newBlock.resPathPrefix = resPathPrefix;
                // Marks the new block as already hit so the punch that created it does not also
                // damage it.
                newBlock.SetInCollisionWithPunch(true);
                
                // A pooled item parented to this block would be hidden with it, so it goes back to
                // the pool first.
                if (itemOnWindow != null)
                {
                    //Return the item on the window to the pool
                    itemOnWindow.transform.parent = ObjectPool.shared.gameObject.transform;
                    itemOnWindow.SetActive(false);
                    itemOnWindow = null;
                }

                // Disabled instead of destroyed; Building.getDamageableBlocks skips inactive
                // blocks.
                this.gameObject.SetActive(false);

                GameLogicStatic.points += 10;
                gameLogic.UpdatePlayerPointsUI();

                string prefabName = "Nuvoletta";
                string effectName = "PalacePeaces";
                // Blocks under the TOP or BASE containers use a different debris prefab.
                if(transform.parent.name == "TOP" ||
                   transform.parent.name == "BASE"){
                    prefabName = "Palace" ;
                    effectName = "PalacePeaces";
                }

                Instantiate(ObjectPool.shared.resourcesPool[prefabName].gameObject, 
                    new Vector3(transform.position.x-1,
                        transform.position.y+2,
                        transform.position.z-7), 
                        Quaternion.Euler(90,0,0));
                Instantiate(ObjectPool.shared.resourcesPool[effectName].gameObject,
                    new Vector3(transform.position.x-1,
                        transform.position.y+2,
                        transform.position.z-8), 
                        Quaternion.Euler(90,0,0));                        
                
                gameLogic.increaseDamage(building.nArea);
            }
        }
    }

    //Chiamata da scriptable object
    public void createBonus(string resName, string resPath = null)
    {
        // Only undamaged windows can show items; damaged ones are also removed from the spawnable
        // list.
        if (damage > 0) { return;}

        Vector3 offset = this.transform.position + new Vector3(0, 2.5f, -5.7f);

        //If there is already something present in this position do nothing
        if (itemOnWindow != null) return;
        //Check for objects in that position
        Collider[] colliders = Physics.OverlapSphere(offset, 0.2f);
        foreach(Collider col in colliders){
            string tag = col.tag;
            if(tag.StartsWith("Player")) return;
        }

        //Found no object above window, creating something
        ApriFinestra(true);

        //Creates the bonus from resources folder
        GameObject powerRes;
        GameObject finestraBonus;
        // With a path the item is loaded fresh; otherwise it comes from the pool and is parented
        // to this block.
        if(resPath != null){
            powerRes = Resources.Load<GameObject>(resPath);
            finestraBonus = UnityEngine.Object.Instantiate<GameObject>(powerRes);
            finestraBonus.transform.localPosition = Vector3.zero;
            finestraBonus.transform.position = offset;
        }else if(ObjectPool.shared.resourcesPool.ContainsKey(resName)){
            finestraBonus = ObjectPool.shared.GetPooledObject(resName);
            // An exhausted pool closes the window again and spawns nothing.
            if(finestraBonus == null) {ApriFinestra(false); return;}
            finestraBonus.transform.parent = this.transform;
            finestraBonus.transform.localPosition = Vector3.zero;
            finestraBonus.transform.position = offset;
            finestraBonus.SetActive(true);
        }else{
            Debug.LogError("createBonus error: la risorsa '" + resName + "' non èpresente nel dizionario resourcesPool.");
            return;
        }        

		itemOnWindow = finestraBonus;
	}

	public void createPowerup(string resName, string resPath = null){
        if (damage > 0) { return; }
        
		Vector3 offset = this.transform.position + new Vector3 (0, 2.5f, -5.7f);

		//If there is already something present in this position do nothing
		if (itemOnWindow != null) return;
		//Check for objects in that position
		Collider[] colliders = Physics.OverlapSphere (offset, 0.2f);
		foreach (Collider col in colliders) {
			string tag = col.tag;
			if (tag.StartsWith ("Player")) return;
		}

		//Found no object above window, creating something
		ApriFinestra (true);

        //Creates the power from resources folder
        GameObject powerRes;
        GameObject finestraPower;
        if(resPath != null){
            powerRes = Resources.Load<GameObject>(resPath);
            finestraPower = UnityEngine.Object.Instantiate<GameObject>(powerRes);
            finestraPower.transform.localPosition = Vector3.zero;
            finestraPower.transform.position = offset;
        }else if(ObjectPool.shared.resourcesPool.ContainsKey(resName)){
            finestraPower = ObjectPool.shared.GetPooledObject(resName);
            if(finestraPower == null) {ApriFinestra(false); return;}
            finestraPower.transform.parent = this.transform;
            finestraPower.transform.localPosition = Vector3.zero;
            finestraPower.transform.position = offset;
            finestraPower.SetActive(true);
        }else{
            Debug.LogError("createPowerup error: la risorsa '" + resName + "' non èpresente nel dizionario resourcesPool.");
            return;
        }
        
        itemOnWindow = finestraPower;	

	}

	public void throwObject(string resName, string resPath = null){
        if (damage > 0) { return; }
        
		Vector3 offset = this.transform.position + new Vector3 (0, 2.5f, -5.7f);

		//If there is already something present in this position do nothing
		if (itemOnWindow != null) return;
		//Check for objects in that position
		Collider[] colliders = Physics.OverlapSphere (offset, 0.2f);
		foreach (Collider col in colliders) {
			string tag = col.tag;
			if (tag.StartsWith ("Player")) return;
		}
		
		//Found no object above window, creating something
		ApriFinestra (true);

		//Creates the bonus from resources folder
		GameObject rifiutoRes;
        GameObject finestraRifiuto;
        if(resPath != null){
            rifiutoRes = Resources.Load<GameObject>(resPath);
            finestraRifiuto = UnityEngine.Object.Instantiate<GameObject>(rifiutoRes);
            finestraRifiuto.transform.localPosition = Vector3.zero;
            finestraRifiuto.transform.position = offset;
        }else if(ObjectPool.shared.resourcesPool.ContainsKey(resName)){
            finestraRifiuto = ObjectPool.shared.GetPooledObject(resName);
            // Thrown objects stay unparented and are not stored in itemOnWindow, so the window
            // closes after 0.5s and can open again.
            if(finestraRifiuto == null) {ApriFinestra(false); return;}
            finestraRifiuto.transform.localPosition = Vector3.zero;
            finestraRifiuto.transform.position = offset;
            finestraRifiuto.SetActive(true);
        }else{
            Debug.LogError("throwObject error: la risorsa '" + resName + "' non èpresente nel dizionario resourcesPool.");
            return;
        }
        
        StartCoroutine(chiudiFinestraDopoSec(.5f));

	}

    public void ApriFinestra(bool apri)
    {
        // Repeated calls with the same state are ignored, so no mesh swap runs.
        if (apri == aperta)
        {
            //La finestra è già nello stato richiesto, NOP
            return;
        }
        //Cambio lo stato della finestra e modifico la mesh
        aperta = apri;
        GameObject toSubstituteRes = apri ? finestraApertaRes : finestraChiusaRes;

        // The state is already flipped even when no mesh resource exists, so aperta can disagree
        // with the shown mesh.
        if (toSubstituteRes == null)
        {
            //Error, resource is null
            return;
        }

        // The prefab is instantiated only to read its mesh, then destroyed.
        GameObject toSubstituteObject = UnityEngine.Object.Instantiate<GameObject>(toSubstituteRes);
        GetComponent<MeshFilter>().mesh = toSubstituteObject.GetComponent<MeshFilter>().sharedMesh;
        UnityEngine.Object.Destroy (toSubstituteObject);
    }

    IEnumerator chiudiFinestraDopoSec(float sec)
    {
        yield return new WaitForSeconds(sec);
        ApriFinestra(false);
    }

    public void ShowLastBlockEffect(){

        // Runs once per block; the overlay material is added a single time.
        if(lastBlock) return;

        lastBlock = true;
        MeshRenderer mesh = this.gameObject.GetComponent<MeshRenderer>();

        Material[] overlayBlockMat = new Material[2];
        overlayBlockMat[0] = mesh.materials[0];
        overlayBlockMat[1] = GameLogicStatic.lastBlockOverlayMaterial;
        mesh.materials = overlayBlockMat;

        // The blink runs on the shared overlay material through GameLogic, not per block.
        gameLogic.MaterialBlink(overlayBlockMat[1], 8f);
    }

    /// <summary>
    /// Alternates between the base material alone and base plus overlay every 0.1s, forever.
    /// </summary>
    IEnumerator blockBlink(){
        MeshRenderer mesh = this.gameObject.GetComponent<MeshRenderer>();
        bool abilitato = true;
        while(true){

            if(abilitato){
                Material[] singletonMat = new Material[1];
                singletonMat[0] = mesh.materials[0];
                mesh.materials = singletonMat;
            }else{
                Material[] overlayBlockMat = new Material[2];
                overlayBlockMat[0] = mesh.materials[0];
                overlayBlockMat[1] = GameLogicStatic.lastBlockOverlayMaterial;
                mesh.materials = overlayBlockMat;
            }

            abilitato = !abilitato;
            yield return new WaitForSeconds(.1f);
        }
    }

}
