/*
 * Once a second, counts Global.UserData.energy_recover_sec down; when it runs out, it resets to
 * 120 and adds one energy, capped at max_energy.
 */
using UnityEngine;

public class EnergyTimer : MonoBehaviour
{

    public EnergyTimer()
    {

    }

    void Awake()
    {
        if (Global.UserData != null)
        {
            // Only scheduled if user data exists at Awake; it is not retried later.
            InvokeRepeating("AddEnergyByTimer", 1.0f, 1.0f);
        }
    }

    void AddEnergyByTimer()
    {
        if (Global.UserData.energy_recover_sec > 1)
        {
            Global.UserData.energy_recover_sec -= 1;
        }
        else
        {
            Global.UserData.energy_recover_sec = 120;
            Global.UserData.energy += 1;

            if (Global.UserData.energy > Global.UserData.max_energy)
            {
                Global.UserData.energy = Global.UserData.max_energy;

            }
        }
    }
}
