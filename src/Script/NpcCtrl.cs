/*
 * Tracks an enemy's health from a serialized maximum. When damage first brings it to zero, it
 * raises OnDie once and destroys its game object; any later hits are ignored.
 */
using UnityEngine;
using System;

/// <summary>
/// 敌人（飞机或鱼）
/// </summary>
public class NpcCtrl : MonoBehaviour
{
    [SerializeField]
    private int maxHP = 10;
    public int MaxHP
    {
        get { return maxHP; }
    }

    public int HP { get; private set; }

    public event Action<NpcCtrl> OnDie;

    private void Awake()
    {
        HP = maxHP;
    }

    /// <summary>
    /// 受伤，血量为0时死亡（只死一次）
    /// </summary>
    public void Hurt(int attack)
    {
        if (HP <= 0)
        {
            return;
        }
        HP -= attack;
        if (HP <= 0)
        {
            // Clamps the overshoot, so a 5-point hit on 1 HP ends at 0 rather than -4.
            HP = 0;
            if (OnDie != null)
            {
                OnDie(this);
            }
            GameObject.Destroy(this.gameObject);
        }
    }
}
