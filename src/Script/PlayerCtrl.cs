/*
 * Holds one weapon per level and sends the fire and reload buttons to whichever weapon the scene
 * controller selects on each level change. Until the first level change, both buttons do nothing.
 * The two spawn methods create a projectile at the camera's position and rotation, and give it the
 * current weapon's attack value.
 */
using UnityEngine;

/// <summary>
/// 主角（AR相机）：持有武器，开火与上膛
/// </summary>
public class PlayerCtrl : MonoBehaviour
{
    public static PlayerCtrl Instance;

    [SerializeField]
    private GameObject bulletPrefab;

    [SerializeField]
    private GameObject followBulletPrefab;

    private Weapon[] weapons;
    private Weapon currWeapon;

    private void Awake()
    {
        Instance = this;
        //每关一把武器：直射枪、快速直射枪、跟踪导弹
        weapons = new Weapon[]
        {
            new Weapon(0, 10, 5, 30, null),
            new Weapon(1, 10, 10, 50, null),
            new Weapon(2, 20, 2, 12, followBulletPrefab, false)
        };
    }

    private void Start()
    {
        TkswzSceneCtrl.Instance.OnChangeLevel += OnChangeLevel;
    }

    private void OnChangeLevel(int levelIndex)
    {
        // levelIndex indexes the three-entry weapon table directly, so only 0 to 2 are valid.
        currWeapon = weapons[levelIndex];
        currWeapon.Active();
    }

    /// <summary>
    /// 开火按钮
    /// </summary>
    public void Shoot()
    {
        if (currWeapon != null)
        {
            currWeapon.Shoot();
        }
    }

    /// <summary>
    /// 上膛按钮
    /// </summary>
    public void Cock()
    {
        if (currWeapon != null)
        {
            currWeapon.Cock();
        }
    }

    public void ShootBullet()
    {
        GameObject bullet = GameObject.Instantiate(bulletPrefab, transform.position, transform.rotation);
        bullet.GetComponent<TK_BulletCtrl>().Init(currWeapon.attack, null);
    }

    public void ShootBulletFollowTarget()
    {
        GameObject bullet = GameObject.Instantiate(followBulletPrefab, transform.position, transform.rotation);
        // The target comes from the scene controller's in-view lookup, which the tests show can
        // return null when no enemy is visible.
        bullet.GetComponent<TK_FollowBulletCtrl>().Init(TkswzSceneCtrl.Instance.GetNpcInCamera(), currWeapon.attack);
    }
}
