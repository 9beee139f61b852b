/*
 * Compares strings by their first word. When both leading words parse as float the numbers decide;
 * otherwise the leading words are compared as text with culture rules. For example, "10 mg"
 * against "2 mg" compares 10 with 2 and returns a positive value, though text order would put "10"
 * first. Parsing uses the current culture, so the decimal separator depends on it.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace torteNia.Utils
{
    public class NumberComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            try
            {

                string compareY = y;
                string compareX = x;

                int compareResult = 0;
                bool bothParsed = false;
                float fltY;
                float fltX;

                if (compareY.IndexOf(" ") > 0)
                {
                    compareY = compareY.Substring(0, compareY.IndexOf(" "));
                }

                if (compareX.IndexOf(" ") > 0)
                {
                    compareX = compareX.Substring(0, compareX.IndexOf(" "));
                }

                fltY = 0;
                fltX = 0;

                // Y is parsed first; if it fails, X is not parsed and the text branch is used.
                bothParsed = (float.TryParse(compareY, out fltY) && float.TryParse(compareX, out fltX));

                if (bothParsed)
                {
                    compareResult = fltX.CompareTo(fltY);
                }
                else
                {
                    compareResult = compareX.CompareTo(compareY);
                }

                return compareResult;
            }
            catch (Exception ex)
            {
                // A null argument ends here and returns -1 whichever side it is on.
                Logger.LogError(ex, "Error in NumberComparer.Compare");
                return -1;
            }
        }
    }
}
