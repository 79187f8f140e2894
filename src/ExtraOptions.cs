/*
 * A serializable pair of health settings for the daddy and the baby, both 100 by default. It has a
 * copy constructor and compares equal by both values.
 */
using UnityEngine;

[System.Serializable]
public class ExtraOptions
{
    public int DaddyHealth
    {
        get
        {
            return daddyHealth;
        }
        set
        {
            daddyHealth = value;
        }
    }

    public int BabyHealth
    {
        get
        {
            return babyHealth;
        }
        set
        {
            babyHealth = value;
        }
    }

    [SerializeField] int daddyHealth = 100;
    [SerializeField] int babyHealth = 100;

    public ExtraOptions()
    {
        daddyHealth = 100;
        babyHealth = 100;
    }

    public ExtraOptions(ExtraOptions toCopy)
    {
        daddyHealth = toCopy.daddyHealth;
        babyHealth = toCopy.babyHealth;
    }

    public override bool Equals(object obj)
    {
        // The is check rejects null and unrelated types but accepts subclasses, unlike an exact
        // type test.
        if (!(obj is ExtraOptions))
        {
            return false;
        }

        ExtraOptions other = (ExtraOptions)obj;

        return daddyHealth == other.daddyHealth && babyHealth == other.babyHealth;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
