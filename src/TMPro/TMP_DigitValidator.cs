/*
 * Accepts only the characters '0' through '9' and moves the caret one place past each accepted
 * digit.
 */
using System;



using UnityEngine;
namespace TMPro
{
    [Serializable]

    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                pos += 1;
                return ch;
            }

            // Any other character gives char 0 and leaves pos unchanged.
            return (char)0;
        }
    }

}
