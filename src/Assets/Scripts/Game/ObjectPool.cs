/*
 * Keeps inactive instances of Resources prefabs under this object, keyed by resource path, and
 * hands them out again instead of instantiating each time. The pool is created lazily on first
 * access and reads a tab-separated list of paths to keep. RePreloadObjectPool destroys every pool
 * whose path is in none of three keep-sets (the static list from the file, a reference-counted
 * temporary set, and a per-preload set filled by ResetRemainDic then AddRemain) and tops up the
 * per-preload counts. GetObjectByResPath activates a free instance or creates one, and
 * RecycleObject deactivates it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ObjectPool : MonoBehaviour {

    static ObjectPool _instance;
    /// <summary>
    /// The first access creates a persistent GameObject and reads the settings file, so a missing
    /// file throws from this getter.
    /// </summary>
    public static ObjectPool instance{
        get{
            if(_instance == null){
                GameObject poolGO = new GameObject("ObjectPool");
                DontDestroyOnLoad(poolGO);
                _instance = poolGO.AddComponent<ObjectPool>();
                _instance.InitObjectPool();
            }
            return _instance;
        }
    }

    //预加载
    public Dictionary<string, int> staticRemainDic = new Dictionary<string, int>();
    /// <summary>
    /// Reference counts; an entry is removed once its count falls to zero or below.
    /// </summary>
    Dictionary<string, int> tempStaticRemainDic = new Dictionary<string, int>();   
    /// <summary>
    /// Target instance count per path for the next RePreloadObjectPool.
    /// </summary>
    Dictionary<string, int> shouldRemainDic = new Dictionary<string, int>();

    /// <summary>
    /// Each list holds both handed-out (active) and free (inactive) instances of one path.
    /// </summary>
    Dictionary<string, List<Transform>> pool = new Dictionary<string, List<Transform>>();

    public void InitObjectPool(){
        pool = new Dictionary<string, List<Transform>>();


        string settingContent = File.ReadAllText(Config.PersistentPath +"/StaticDataTXT/ObjectPoolSetting.txt");
        // Each line is "path<TAB>count"; lines with fewer than two fields are skipped, and a
        // repeated path throws because Dictionary.Add rejects duplicate keys.
        string[] lines = settingContent.Split('\n');
        for(int i=0;i<lines.Length;i++){
            string[] items = lines[i].Split('\t');
            if(items.Length < 2) continue;
            staticRemainDic.Add(items[0],Fun.GetInt(items[1]));
        }
    }

    public void ResetRemainDic(){
        shouldRemainDic.Clear();
    }
    public void AddRemain(string value,int count){
        if(shouldRemainDic.ContainsKey(value)){
            shouldRemainDic[value] += count;
        }else{
            shouldRemainDic.Add(value,count);
        }
    }
    public void AddTempStaticRemain(string value,int count){
        if(tempStaticRemainDic.ContainsKey(value)){
            tempStaticRemainDic[value] += count;
        }else{
            tempStaticRemainDic.Add(value,count);
        }
    }
    public void RemoveTempStaticRemain(string value,int count){
        if(tempStaticRemainDic.ContainsKey(value)){
            tempStaticRemainDic[value] -= count;
            if(tempStaticRemainDic[value] <= 0){
                tempStaticRemainDic.Remove(value);
            }
        }
    }
    public void RePreloadObjectPool(){

        List<string> needRecycleKeys = new List<string>();

        // Keys are collected first because removing entries inside the foreach would break the
        // enumeration.
        foreach(var kvp in pool){
            //回收不需要的物件
            if(shouldRemainDic.ContainsKey(kvp.Key) || staticRemainDic.ContainsKey(kvp.Key)
                || tempStaticRemainDic.ContainsKey(kvp.Key)){
                continue;
            }
            needRecycleKeys.Add(kvp.Key);
        }
        for(int i=0;i<needRecycleKeys.Count;i++){

            List<Transform> lstTF = this.GetPool(needRecycleKeys[i]);
            for(int j=0;j<lstTF.Count;j++){
                // Entries already destroyed elsewhere compare as null and are skipped.
                if(lstTF[j]){
                    Destroy(lstTF[j].gameObject);
                }
            }
            lstTF.Clear();
            lstTF = null;
            pool.Remove(needRecycleKeys[i]);
        }

        // Tops each kept path up to its target: wanting 5 with 3 pooled creates 2; active
        // instances count toward the 3.
        foreach(var kvp in shouldRemainDic){    
            int count = kvp.Value;
            if(pool.ContainsKey(kvp.Key)){
                count -= pool[kvp.Key].Count;
            }
            if(count > 0){
                Debug.Log("" + kvp.Key + " :: " + count);
                this.CreateResMultiple(kvp.Key,count,true);
            }

        }
    }

    /// <summary>
    /// A miss registers an empty list, so a lookup alone adds the path to the pool.
    /// </summary>
    private List<Transform> GetPool(string path) {
        List<Transform> lstTF = null;

        if (pool.ContainsKey(path)) {
            lstTF = pool[path];
        } else {
            lstTF = new List<Transform>();
            pool[path] = lstTF;
        }
        return lstTF;
    }


    /// <summary>
    /// With isAdd true, nCount new instances are made; with false, the pool is filled up to nCount
    /// total, so 5 with 2 pooled creates 3.
    /// </summary>
    public void CreateResMultiple(string strPath, int nCount,bool isAdd) {
        if (strPath.Length <= 0 || nCount <= 0) {
            return;
        }
        
        List<Transform> lstTF = GetPool(strPath);
        if(!isAdd){
            nCount -= lstTF.Count;
        }

        GameObject goRes = Resources.Load(strPath) as GameObject;

        if(goRes == null){
            Debug.Log("GO is Null : " + strPath);
            return;
        }
        for (int i = 0; i < nCount; i++) {
            Transform tf = Instantiate(goRes).transform;

            tf.SetParent(transform);
            tf.gameObject.SetActive(false);
            lstTF.Add(tf);
        }
    }

    public Transform GetObjectByResPath(string path,bool isRemoveWhenReset = true) {

        List<Transform> lstTF = GetPool(path);

        // Scans from the end so RemoveAt on destroyed entries does not skip the next one.
        for (int i = lstTF.Count-1; i >= 0 ; i--) {
            Transform tf = lstTF[i];
            if(tf == null){
                lstTF.RemoveAt(i);
                continue;
            }

            if (tf && !tf.gameObject.activeSelf) {
                tf.SetParent(transform);
                tf.gameObject.SetActive(true);

                return tf;
            }
        }

        // No free instance: a new, active one is created and registered in the list.
        GameObject goRes = Resources.Load(path) as GameObject;
        if(goRes == null){
            Debug.Log("[Pool] Cant find object at : " + path);
            return null;
        }

        Transform newTF = Instantiate(goRes).transform;
        newTF.SetParent(transform);
        lstTF.Add(newTF);

        // An object fetched with isRemoveWhenReset false adds one to staticRemainDic, so its pool
        // survives RePreloadObjectPool.
        if(!isRemoveWhenReset){
            if(staticRemainDic.ContainsKey(path)){
                staticRemainDic[path] += 1;
            }else{
                staticRemainDic.Add(path,1);
            }
        }

        return newTF;
    }


    /// <summary>
    /// Destroys every pooled object, including those currently handed out.
    /// </summary>
    public void RecycleAll(bool isCleanMusic = true) {
        foreach (var kvp in pool) {
            for (int i = 0; i < kvp.Value.Count; i++) {
                if(kvp.Value[i] != null){
                    Destroy(kvp.Value[i].gameObject);
                }
            }
            kvp.Value.Clear();
        }
        pool.Clear();
    }
    /// <summary>
    /// Only reparents and deactivates; the object is reused only if it is already in one of the
    /// pool's lists.
    /// </summary>
    public void RecycleObject(Transform tf) {
        if (tf) {
            tf.SetParent(transform);
            tf.gameObject.SetActive(false);
        }
    }
}
