using UnityEngine;

public class Ammo : MonoBehaviour
{
    public int currentAmmo;

    public int maxAmmo;
    public bool isGun = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    public bool HasAmmo()
    {
        if((currentAmmo > 0 && maxAmmo> 0) || maxAmmo == 0)
        {

            return true;
        }
        else
        {
            return false;

        }
    }
}
