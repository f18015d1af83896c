/*
 * On start, places five randomly chosen barrier prefabs at evenly spaced z positions, each in one
 * of three lanes, at the prefab's own height.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject[] barrierPrefabs;
    public int step;

    void Start()
    {
        for (int i = 1; i < 6; i++)
        {
            // The integer Random.Range excludes its max, so x is -5, 0 or 5.
            int tempX = Random.Range(-1, 2) * 5;
            int tempZ = i * step;
            int tempIndex = Random.Range(0, barrierPrefabs.Length);
            Instantiate(barrierPrefabs[tempIndex], new Vector3(tempX, barrierPrefabs[tempIndex].transform.position.y, tempZ), Quaternion.identity);
        }
    }
}
