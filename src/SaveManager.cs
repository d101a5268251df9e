/*
 * Keeps the record of built blocks under the key "MapBuilds" through SaveData and LoadData, and
 * rebuilds them from prefabs on start. On a run with no saved key, it first writes an empty save
 * and four floor blocks on a 2-unit grid, then loads and instantiates everything stored. CreateNew
 * and RemoveElement each reload the whole save, edit its list and write it back, so the stored
 * data, not the sv field, is the current record after start.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public class SaveManager : BinarySerializer
{
    private Transform cam;
    private RaycastHit hit;
    private RaycastHit hit2;
    private Building buildingScript;
    private AnimationManager animationManager;

    private Save sv = new Save();

    void Awake()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        buildingScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Building>();
        animationManager = GameObject.FindGameObjectWithTag("Player").GetComponent<AnimationManager>();
    }

    void Start()
    {
        if (!ProtectedPrefs.HasKey("MapBuilds"))
        {
            // The empty save has to exist before CreateNew, which loads it and appends to it.
            SaveData("MapBuilds", sv);

            // Create territory
            CreateNew("Floor", new Vector3(0, 0, 0), new Vector3(0, 0, 0));
            CreateNew("Floor", new Vector3(2, 0, 0), new Vector3(0, 0, 0));
            CreateNew("Floor", new Vector3(0, 0, 2), new Vector3(0, 0, 0));
            CreateNew("Floor", new Vector3(2, 0, 2), new Vector3(0, 0, 0));
        }

        // Load the builds from last time
        sv = LoadData<Save>("MapBuilds");
        foreach (Info s in sv.savedObjects)
        {
            InstantiateBuilds(s.name, new Vector3(s.pos[0], s.pos[1], s.pos[2]), new Vector3(s.rot[0], s.rot[1], s.rot[2]));
        }
    }

    private void InstantiateBuilds(string objectName, Vector3 objectPosition, Vector3 objectRotation)
    {
        // The saved name must match a prefab path under Resources/Prefabs.
        Instantiate(Resources.Load("Prefabs/" + objectName), objectPosition, Quaternion.Euler(objectRotation));
    }

    public void DeleteBlockButton()
    {
        // Delete
        if (Physics.Raycast(cam.position, cam.forward, out hit, 10f, 1 << 9))
        {
            if(hit.transform != transform)
            {
                animationManager.animationState = animationManager.HammerBuild;

                // The save entry is removed before the object is destroyed, matched by the
                // object's name and its current position.
                RemoveElement(hit.transform.gameObject.name, hit.transform.position);
                Destroy(hit.transform.gameObject);
                buildingScript.ChangeCurrentBuilding(0);
                return;
            }
        }
    }

    // Create a new element
    public void CreateNew(string _name, Vector3 _pos, Vector3 _rot)
    {
        float[] pos = new float[3] { _pos.x, _pos.y, _pos.z };
        float[] rot = new float[3] { _rot.x, _rot.y, _rot.z };

        Save s = LoadData<Save>("MapBuilds");
        s.savedObjects.Add(new Info
        {
            name = _name,
            pos = pos,
            rot = rot
        });


        SaveData("MapBuilds", s);
    }

    // Delete individual items
    public void RemoveElement(string _nameBlock, Vector3 _pos)
    {
        //Get the name of the block
        string trimmedName = _nameBlock.Split('(')[0];

        Save s = LoadData<Save>("MapBuilds");

        //Search for the block
        for (int i = s.savedObjects.Count - 1; i >= 0; i--)
        {
            Vector3 blockPos = new Vector3(s.savedObjects[i].pos[0], s.savedObjects[i].pos[1], s.savedObjects[i].pos[2]);
            if (s.savedObjects[i].name == trimmedName && blockPos == _pos)
            {
                //Remove it and save the data
                s.savedObjects.RemoveAt(i);
                SaveData("MapBuilds", s);
            }
        }
    }
}
