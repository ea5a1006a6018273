/*
 * A context-menu tool that spawns prefab copies for this object's direct children. It matches each
 * child's mesh name, up to its first space, against the prefabs' mesh names. Each copy takes the
 * child's world position and rotation and the child's local scale. All copies are parented here
 * after the scan, and the original children stay.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshReplacer : MonoBehaviour
{
    public GameObject[] Prefabs;

    [ContextMenu("Replace Trees")]
    public void Replace()
    {
        // Prefab mesh names must be unique; a duplicate makes Dictionary.Add throw.
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        foreach (GameObject o in Prefabs)
        {
            dic.Add(o.GetComponent<MeshFilter>().sharedMesh.name, o);
        }
        List<GameObject> toChange = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            MeshFilter f = transform.GetChild(i).GetComponent<MeshFilter>();
            if (f == null)
                continue;

            // A child mesh named 'Oak 3' matches a prefab whose mesh is named 'Oak'.
            if (dic.ContainsKey(f.sharedMesh.name.Split(' ')[0]))
            {
                GameObject o = Instantiate(dic[f.sharedMesh.name.Split(' ')[0]]);
                if (o == null)
                    continue;
                o.transform.position = f.transform.position;
                o.transform.eulerAngles = f.transform.eulerAngles;
                o.transform.localScale = f.transform.localScale;
                o.transform.parent = null;
                toChange.Add(o);
            }
        }
        // Parenting after the loop keeps childCount fixed while the children are being read.
        foreach (GameObject o in toChange)
            o.transform.parent = this.transform;
    }
}
