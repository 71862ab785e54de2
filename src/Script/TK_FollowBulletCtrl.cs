/*
 * Homing bullet: each frame it turns to face its target and moves 60 units per second along its
 * forward axis. On hitting an "npc"-tagged object it spawns a hit effect, deals damage, passes the
 * hit NPC to the optional callback and destroys itself. Init sets target, damage and callback, and
 * schedules destruction after lifeTime seconds.
 */
using UnityEngine;
using System;
/// <summary>
/// 跟踪目标子弹.
/// </summary>
public class TK_FollowBulletCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject hitEffect;

    private Transform target;
    private int attack;
    private Action<NpcCtrl> onHitNPC;

    private float speed = 60;
    private float lifeTime = 5;

    void Update()
    {
        // A destroyed target compares equal to null in Unity, so the bullet then keeps flying
        // straight on its last heading.
        if (target != null)
        {
            this.transform.LookAt(target.position);
        }
        this.transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("npc"))
        {
            NpcCtrl npc = other.gameObject.GetComponent<NpcCtrl>();
            GameObject.Instantiate(hitEffect, other.contacts[0].point, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));

            npc.Hurt(attack);
            if (onHitNPC != null && npc != null)
            {
                onHitNPC(npc);
            }
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <param name="onHitNPC">子弹命中目标调用函数，并将命中目标作为参数.</param>
    public void Init(Transform target, int attack, Action<NpcCtrl> onHitNPC = null)
    {
        this.onHitNPC = onHitNPC;
        this.target = target;
        this.attack = attack;
        GameObject.Destroy(this.gameObject, lifeTime);
    }
}
