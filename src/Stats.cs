using UnityEngine;

public class Stats : MonoBehaviour
{
    public bool immute = false;

    [SerializeField]
    private float health = 100f;

    public float damagePerHit = 100f;

    public int percentageToHit = 100;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Damage applies only between hostile tags and while alive and not immune, so an agent is
    /// killed once. A roll of 0..99 below percentageToHit hits, so 100 always hits and 0 never does.
    /// </summary>
    public void PerformCombatCheck(Stats attacker)
    {
        if(AreHostile(this, attacker) && !immute && IsAlive())
        {
            int randAttackOutcome = UnityEngine.Random.Range(0, 100);
            if (randAttackOutcome < attacker.percentageToHit)
            {
                health -= attacker.damagePerHit;

                if (gameObject.tag == "Van")
                {
                    // Health goes to the UI as an int, and the UI shows one icon per point up to
                    // 3.
                    Guerilla.UIManager.Instance.SetPlayerHealth((int)health);
                    GetComponent<VanController>().TriggerLifeLossAnim();
                    // After any hit the van becomes immune. Nothing in this class clears the flag.
                    immute = true;
                }
                

                if (!IsAlive())
                {
                    Kill();
                }
            }
        }
    }

    public bool IsAlive()
    {
        return health > 0;
    }

    private void Kill()
    {
        // GameManager is notified before Destroy, so it still reads this object's tag.
        Guerilla.GameManager.Instance.UpdateOnCharacterKilled(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Hostile only when the tags differ and one of them is "Militia". A null on either side is
    /// never hostile.
    /// </summary>
    public static bool AreHostile(Stats stats1, Stats stats2)
    {
        if(stats1 == null || stats2 == null)
        {
            return false;
        }

        string tg1 = stats1.gameObject.tag;
        string tg2 = stats2.gameObject.tag;

        if (tg1 == tg2)
        {
            return false;
        }

        if(tg1 == "Militia" || tg2 == "Militia")
        {
            return true;
        }

        return false;
    }
}
