/*
 * Straight-flying bullet: it stays still until Init sets its damage, then moves along its local
 * forward at 150 units per second. On hitting an "npc"-tagged object it damages it, reports the
 * hit and destroys itself; otherwise it expires one second after Init.
 */
using UnityEngine;
using System;

public class TK_BulletCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject hitEffect;

    private Action<NpcCtrl> onHitNPC;

    private int attack = -1;

    // Update is called once per frame
    void Update()
    {
        // -1 marks a bullet that has not been initialised, so it never moves before Init gives it
        // a damage value.
        if (attack == -1)
        {
            return;
        }
        this.transform.Translate(Vector3.forward * 150 * Time.deltaTime);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("npc"))
        {
            // The hit effect appears at the first contact point with a random roll around the z
            // axis.
            GameObject.Instantiate(hitEffect, other.contacts[0].point, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
            NpcCtrl npc = other.gameObject.GetComponent<NpcCtrl>();
            npc.Hurt(attack);
            if (onHitNPC != null)
            {
                onHitNPC(npc);
            }
            GameObject.Destroy(this.gameObject);
        }
    }

    public void Init(int attack, Action<NpcCtrl> onHitNPC)
    {
        this.attack = attack;
        this.onHitNPC = onHitNPC;
        GameObject.Destroy(this.gameObject, 1.0f);
    }
}
