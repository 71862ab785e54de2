/*
 * Gates firing by ammunition and fire rate. Shoot fires only when a round is left and the cooldown
 * has passed, then hands the shot to PlayerCtrl as a ray or a homing bullet. Each change to the
 * magazine pushes the filled fraction to the bullet UI, and Cock refills the magazine.
 */
using UnityEngine;

public class Weapon{
    public int attack;
    private int id;
    private float shootSpeed;
    private int maxBulletCount;
    private int currBulletCount;

    private GameObject bulletPrefab;

    private float nextShootTime;
    private float shootTimeInterval;

    private bool isRayCast;

    /// <param name="bulletPrefab">射线类型传如空</param>
    public Weapon(int id,int attack,float shootSpeed,int maxBulletCount,GameObject bulletPrefab, bool isRayCast = true)
    {
        this.id = id;
        this.attack = attack;
        this.shootSpeed = shootSpeed;
        this.currBulletCount = this.maxBulletCount = maxBulletCount;
        this.bulletPrefab = bulletPrefab;
        this.isRayCast = isRayCast;

        // The cooldown is the inverse of shots per second, so shootSpeed 5 gives 0.2 s. A
        // nextShootTime of 0 lets the first shot go at once.
        shootTimeInterval = 1 / shootSpeed;
        nextShootTime = 0;
    }

    public void Active()
    {
        // The UI receives a fraction: 3 of 10 rounds gives 0.3. The float cast avoids integer
        // division, which would give 0.
        UISceneCommonView.m_UISceneCommonView.BulletCount_Update((float)currBulletCount / maxBulletCount);
    }

    public void Shoot()
    {
        //如果当前子弹数大于0 && 当前游戏计时大于下次开炮时间
        if (currBulletCount > 0 && Time.time > nextShootTime)//子弹和发射时间限制时机
        {
            //发射一颗子弹就是少一颗
            currBulletCount--;
            //更新子弹界面图标
            UISceneCommonView.m_UISceneCommonView.BulletCount_Update((float)currBulletCount / maxBulletCount);

            // isRayCast chooses between the instant ray shot and the target-following bullet.
            if (isRayCast)
            {
                //主角内的发射射线状态
                PlayerCtrl.Instance.ShootBullet();
            }
            else
            {
                PlayerCtrl.Instance.ShootBulletFollowTarget();
            }
            //设置下一次开抗时间为，当前时间 + 开抗时间间隔
            nextShootTime = Time.time + shootTimeInterval;
        }
    }

    public void Cock()
    {
        //上膛,重新装子弹
        currBulletCount = maxBulletCount;
        //更新子弹图标
        UISceneCommonView.m_UISceneCommonView.BulletCount_Update((float)currBulletCount / maxBulletCount);
    }
}
