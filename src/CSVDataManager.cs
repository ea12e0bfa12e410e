using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CSVDataManager : MonoBehaviour
{
    public static CSVDataManager instance;
    public static List<Dictionary<string, object>> normalOil;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            normalOil = CSVReader.Read("normalOils");

        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public ulong GetValueFromNormal(string arg, int index)
    {
        string str = System.Convert.ToString(normalOil[index][arg], CultureInfo.InvariantCulture);
        str = SignificantFiguresToValidationUlongString(str);
        return System.Convert.ToUInt64(str);
    }

    public string SignificantFiguresToValidationUlongString(string str)
    {
        string result = str;
        if (str.Contains("E"))
        {
            decimal a = decimal.Parse(result.Substring(0, result.IndexOf("E")), NumberStyles.Float, CultureInfo.InvariantCulture);
            int b = int.Parse(result.Substring(result.IndexOf("+")+1, result.Length - result.IndexOf("+")-1));
            
            int c = 0;
            for (; c < b; c++)
            {
                if (a == decimal.Truncate(a))
                    break;
                a *= 10;
            }
            b -= c;
            string d = string.Empty;
            for (c = 0; c < b; c++)
            {
                d += "0";
            }
            result = a.ToString("G29", CultureInfo.InvariantCulture) + d;
        }
        return result;
    }
}
