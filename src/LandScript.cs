/*
 * Holds one land tile's oil. SetOilLevel loads hp, payout, payout count and proper level from a
 * CSVDataManager row. Dril applies hits and adds to PlayerData.money each time hp is used up. Once
 * the payouts run out the tile is empty, with maxHp -1, and every later hit pays a small amount
 * based on earnLevel. Negative levels are special oil with multiplied values and a particle
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class LandScript : MonoBehaviour
{
    public int earnCount;
    public int maxEarnCount;
    public int maxHp;
    public ulong earnOil;
    private int hp;
    public int oilLevel;
    public int properLevel = 1;
    public GameObject goodOilParticle;
    private GameObject goodOilIndicator = null;

    Vector3 originPosition;

    private Coroutine flashCoroutine = null;

    // Use this for initialization
    void Start()
    {
        originPosition = transform.position;
        // This copies whatever earnCount holds when Start runs, and GetOilCountPercent divides by
        // it.
        maxEarnCount = earnCount;
    }
    public string GetNameAndLevel()
    {
        string nameLevel = string.Empty;
        if (oilLevel != 0)
        {
            if (oilLevel > 0)
            {
                nameLevel = LocalizationManager.GetTermTranslation("OilName" + oilLevel) + " <" + properLevel + "Lv>";
            }
            else
            {
                nameLevel = LocalizationManager.GetTranslation("Special") + " " + LocalizationManager.GetTermTranslation("OilName" + (-oilLevel)) + " <" + properLevel + "Lv>";
            }
        }
        return nameLevel;
    }
    public float GetOilCountPercent()
    {
        if (maxEarnCount == 0)
        {
            return 1f;
        }
        return (float)earnCount / (float)maxEarnCount;
    }
    public void SetOilLevel(int level)
    {
        oilLevel = level;
        if (oilLevel != 0)
        {
            if (oilLevel > 0)
            {
                GetComponent<LandOilIndicator>().SetOilLevel(level);
                // Rows are zero-based, so level 1 reads row 0, and special level -1 reads that
                // same row.
                maxHp = (int)CSVDataManager.instance.GetValueFromNormal("hp", level - 1);
                earnCount = (int)CSVDataManager.instance.GetValueFromNormal("oilCount", level - 1);
                earnOil = CSVDataManager.instance.GetValueFromNormal("money", level - 1);
                properLevel = (int)CSVDataManager.instance.GetValueFromNormal("level", level - 1);
            }
            else
            {
                GetComponent<LandOilIndicator>().SetOilLevel(level);
                if(goodOilIndicator == null)
                {
                    goodOilIndicator = Instantiate(goodOilParticle, transform);
                    goodOilIndicator.transform.localPosition = new Vector3(0, 0.4f, -3f);
                }

                // Special oil has 8 times the row's hp, 20 times its payout and twice its level. A
                // row with hp 50 and money 10 gives 400 hp and 200 per payout.
                maxHp = (int)CSVDataManager.instance.GetValueFromNormal("hp", -level - 1) * 8;
                earnCount = (int)CSVDataManager.instance.GetValueFromNormal("oilCount", -level - 1);
                earnOil = CSVDataManager.instance.GetValueFromNormal("money", -level - 1);
                earnOil *= 20;
                properLevel = (int)CSVDataManager.instance.GetValueFromNormal("level", -level - 1);
                properLevel *= 2;
            }
        }
        // With level 0 the old maxHp stays and hp is still refilled from it.
        hp = maxHp;
    }
    public float Dril(int damage)
    {
        // Uses integer division: with properLevel 12 the threshold is 2, so a hit of 1 drops to 0.
        if (damage < properLevel / 5)
        {
            damage /= 5;
        }

        if (flashCoroutine == null)
        {
            flashCoroutine = StartCoroutine(WhiteFlashCoroutine());
        }
        // A hit equal to the remaining hp already counts as breaking through.
        if (hp > damage)
        {
            hp -= damage;
        }
        else if (maxHp == -1)//원유 없음
        {
            // The float is truncated: earnLevel 5 gives 1.5, which becomes 1, and earnLevel 10
            // gives 2. An empty tile has hp -1, so every hit lands here.
            ulong earnMoney = (ulong)(1f + PlayerData.earnLevel * 0.1f);
            PlayerData.money += earnMoney;
            ShowText(earnMoney);
            SfxManager.instance.StartSound(0);
        }
        else
        {
            SfxManager.instance.StartSound(0);
            if (earnOil == 0)
            {
                earnOil += 2;
            }
            ulong earnMoney = earnOil;
            PlayerData.money += earnMoney;
            ShowText(earnMoney);
            // Refilling hp while payouts remain means a tile with earnCount 3 pays four times.
            if (earnCount > 0)
            {
                hp = maxHp;
                earnCount--;
            }
            else
            {
                GameObject.Find("flashWhite").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.7f);
                GetComponent<LandOilIndicator>().DestroyOilTile();
                maxHp = -1;
                hp = -1;
            }
        }
        // For an empty tile this is -1 / -1, which is 1.
        return (float)hp / maxHp;
    }

    IEnumerator WhiteFlashCoroutine()
    {
        GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0.4f);
        for (int i = 0; i < 5; i++)
        {
            // Steps _FlashAmount through 0.4, 0.3, 0.2, 0.1 and 0 over five frames.
            GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0.4f - 0.4f * (i / 4.0f));
            yield return null;
        }
        flashCoroutine = null;
    }

    void ShowText(ulong getMoney)
    {
        EarnMoneyEffectManager.instance.InstantiateMoney("+" + getMoney.ToString() + "$", transform.position + new Vector3(0, 0.6f, 0));
    }

    public int GetHp()
    {
        return hp;
    }
    public float GetHpPercent()
    {
        return (float)hp / maxHp;
    }
}
