using System.Collections.Generic;
using UnityEngine;

public class CombatController : MonoBehaviour
{
    private const float COMBAT_CHECK_DELAY = 2f;
    private float timeSinceLastCombatCheck;
    
    // Stores all of the collided agents with this one
    private List<Stats> collidedAgents;

    private void Awake() 
    {
        collidedAgents = new List<Stats>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        // When triggering one of the agents let's perform combat
        Stats statsOther = collider.gameObject.GetComponent<Stats>();
        // Combat happens on every trigger entry, including with militia, before deciding whether
        // to keep the agent.
        DoCombatWith(statsOther);

        // Store if still alive so the behaviors can persist
        Stats statsSelf = gameObject.GetComponent<Stats>();
        // Only living non-militia agents are stored for repeat checks, so militia get a single
        // exchange per contact.
        if (statsSelf && statsSelf.IsAlive() && statsOther && statsOther.IsAlive() 
                && statsOther.gameObject.tag != "Militia")
        {
            collidedAgents.Add(statsOther);
        }
    }


    private void OnTriggerExit(Collider collider)
    {
        // When no longer in range of the collider we remove it from the combat list
        Stats statsOther = collider.gameObject.GetComponent<Stats>();
        // Removing an agent that was never stored leaves the list unchanged.
        collidedAgents.Remove(statsOther);
    }


    private void DoCombatWith(Stats statsOther)
    {
        // With other we simply calculate the hit 
        if (statsOther)
        {
            Stats statsSelf = gameObject.GetComponent<Stats>();
            // The other agent always rolls against this one; this one only rolls back against
            // civilians.
            statsOther.PerformCombatCheck(statsSelf);

            // Preform the combat check if it's civilian (Militia always assume weaponry)
            if (statsOther && statsOther.gameObject && statsOther.gameObject.tag == "Civilian")
            {
                statsSelf.PerformCombatCheck(statsOther);
            }   
        }
    }

    // Simply updates the combat for each of the collided agents
    void Update()
    {
        timeSinceLastCombatCheck += Time.deltaTime;
        // All stored agents are checked together at most once per COMBAT_CHECK_DELAY; the timer
        // resets after the whole sweep.
        if (timeSinceLastCombatCheck >= COMBAT_CHECK_DELAY)
        {
            for (int i = collidedAgents.Count - 1; i >= 0; i--)
            {
                DoCombatWith(collidedAgents[i]);
            }

            timeSinceLastCombatCheck = 0f;
        }
    }
}
