/*
 * Merges several meshes into one mesh on a target object and hides the source objects. Start does
 * this for every MeshFilter under the object when test is set; the static Combine does it for the
 * objects in a dictionary. Each source mesh is moved into the target's local space by multiplying
 * the target's world-to-local matrix with the source's local-to-world matrix.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MeshCombine : MonoBehaviour {

    public bool test;

    // Use this for initialization
    void Start () {

        if (test)
        {
            //找到所有子类的MeshFilter
            MeshFilter[] mfs = gameObject.GetComponentsInChildren<MeshFilter>();

            //处理合并所需信息
            CombineInstance[] combine = new CombineInstance[mfs.Length];
            for (int i = 0; i < mfs.Length; i++)
            {
                //合并时包括mesh以及mesh对应transform的 localToWorldMatrix
                combine[i].mesh = mfs[i].sharedMesh;
                combine[i].transform = transform.worldToLocalMatrix * mfs[i].transform.localToWorldMatrix;
                //切换显示，合并后的模型显示，原本模型隐藏。
                mfs[i].gameObject.SetActive(false);
            }
            transform.GetComponent<MeshFilter>().mesh = new Mesh();
            //合并
            transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true);
            // GetComponentsInChildren also returns this object's own MeshFilter, so the loop hides
            // this object too; this line shows it again, now holding the merged mesh.
            transform.gameObject.SetActive(true);
        }
    }

    public static void Combine(Transform trans, Dictionary<string, GameObject> objDict)
    {
        //处理合并所需信息
        CombineInstance[] combine = new CombineInstance[objDict.Count];
        List<string> keys = new List<string>(objDict.Keys);
        for (int i = 0; i < objDict.Count; i++)
        {
            MeshFilter mf = objDict[keys[i]].GetComponent<MeshFilter>();
            //合并时包括mesh以及mesh对应transform的 localToWorldMatrix
            combine[i].mesh = mf.sharedMesh;
            combine[i].transform = trans.worldToLocalMatrix * mf.transform.localToWorldMatrix;
            //切换显示，合并后的模型显示，原本模型隐藏。
            objDict[keys[i]].SetActive(false);
        }
        // The previous mesh is destroyed before a new one replaces it, so repeated calls don't
        // keep old merged meshes alive. Every dictionary entry must have a MeshFilter.
        if (trans.GetComponent<MeshFilter>().mesh != null)
        {
            Destroy(trans.GetComponent<MeshFilter>().mesh);
        }
        trans.GetComponent<MeshFilter>().mesh = new Mesh();
        //合并
        trans.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true);
        trans.gameObject.SetActive(true);
    }
}
