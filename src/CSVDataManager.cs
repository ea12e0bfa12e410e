/*
 * Loads the normalOils table once through CSVReader into a static list and reads whole numbers
 * from it as ulong. GetValueFromNormal turns a cell into an invariant-culture string, expands any
 * scientific notation with SignificantFiguresToValidationUlongString, and then parses the digits.
 */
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
            decimal mantissa = decimal.Parse(result.Substring(0, result.IndexOf("E")), NumberStyles.Float, CultureInfo.InvariantCulture);
            // The exponent is read from after the '+' sign, so the input is expected in the form
            // mantissa E+digits.
            int exponent = int.Parse(result.Substring(result.IndexOf("+")+1, result.Length - result.IndexOf("+")-1));
            
            // For 1.5E+03, one shift makes the mantissa 15 and leaves an exponent of 2, so the
            // result is 1500. A value still fractional after all shifts keeps its decimal point,
            // and ToUInt64 rejects it.
            int shift = 0;
            for (; shift < exponent; shift++)
            {
                if (mantissa == decimal.Truncate(mantissa))
                    break;
                mantissa *= 10;
            }
            exponent -= shift;
            string zeros = string.Empty;
            for (shift = 0; shift < exponent; shift++)
            {
                zeros += "0";
            }
            result = mantissa.ToString("G29", CultureInfo.InvariantCulture) + zeros;
        }
        return result;
    }
}
