/*
 * Scrolls a set of background pieces every frame by `moveSpeed`. Every 2 seconds it moves any
 * piece that is less than `maxDis` scaled units above this object to 500 units above the highest
 * piece. The units are scaled by `SizeHelper.OneLength`.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkyControl : MonoBehaviour
{
    public Vector2 moveSpeed;
    public Transform[] targets;


    public float maxDis = 1000;
    // Start is called before the first frame update
    IEnumerator Start()
    {


        while (true)
        {
            foreach (var target in targets)
            {
                // A piece counts as used up once it is closer than `maxDis` × `OneLength` above
                // this object, or anywhere below it.
                if (target.position.y - transform.position.y < maxDis * SizeHelper.OneLength)
                {

                    Vector3 target_pos = target.position;
                    // The highest piece is recomputed for each moved target, so pieces recycled in
                    // one pass stack 500 units apart.
                    target_pos.y = targets.Select(q => q.position.y).Max() + 500 * SizeHelper.OneLength;
                    target.position = target_pos;
                }
            }
            yield return new WaitForSeconds(2);
           
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var target in targets)
        {
            target.Translate(moveSpeed * Time.deltaTime);
        }
    }

}
