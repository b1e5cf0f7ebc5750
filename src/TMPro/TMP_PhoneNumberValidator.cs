/*
 * Builds a US-style "(xxx) xxx-xxxx" phone number by rewriting the whole text as each digit is
 * typed. Validate looks only at the current text length and appends the digit after it, adding
 * "(", ") " or "-" where that length calls for them. It then sets pos to the caret position that
 * fits the new text. It always returns ch once ch is a digit, and text already holds the appended
 * digit.
 */
using System;


using UnityEngine;
namespace TMPro
{
    [Serializable]

    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        //Phone number (xxx) xxx-xxxx
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Non-digits return char 0 and leave text and pos untouched.
            if(ch < '0' || ch > '9')
                return (char)0;
            var textLength = text.Length;
            // The loop runs for i from 0 up to textLength. So pos ends with the value from the
            // case for min(textLength, 13), and only the case where i equals textLength appends.
            // At 14 characters or more no case appends, and pos stays 14.
            for (int i = 0; i < textLength + 1; i++)
            {
                switch (i)
                {
                    // Empty text starts the number with the opening parenthesis, giving "(" plus
                    // the digit.
                    case 0:
                        if(i == textLength)
                            text = "(" + ch.ToString();
                        pos = 2;
                        break;
                    case 1:                        
                        if(i == textLength)
                            text = (text) + ch.ToString();
                        pos = 2;
                        break;
                    case 2:                        
                        if(i == textLength)
                            text = (text) + ch.ToString();
                        pos = 3;
                        break;
                    // The third area-code digit also closes the group. For example, "(55" becomes
                    // "(555) " and the caret moves to 6.
                    case 3:
                        if(i == textLength)
                            text = (text) + ch.ToString() + ") ";
                        pos = 6;
                        break;
                    // Lengths 4, 5 and 9 handle text whose separators are partly missing. They
                    // insert the missing ") ", " " or "-" before the digit.
                    case 4:
                        if(i == textLength)
                            text = (text) + ") " + ch.ToString();
                        pos = 7;
                        break;
                    case 5:
                        if(i == textLength)
                            text = (text) + " " + ch.ToString();
                        pos = 7;
                        break;
                    case 6:
                        if(i == textLength)
                            text = (text) + ch.ToString();
                        pos = 7;
                        break;
                    case 7:
                        if(i == textLength)
                            text = (text) + ch.ToString();
                        pos = 8;
                        break;
                    // Example: "(555) 12" (length 8) becomes "(555) 123-", and the caret moves to
                    // 10, after the dash.
                    case 8:
                        if (i == textLength)
                            text = (text) + ch.ToString() + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == textLength)
                            text = (text) + "-" + ch.ToString();
                        pos = 11;
                        break;
                    case 10:
                        if (i == textLength)
                            text = (text) + ch.ToString();
                        pos = 11;
                        break;
                    case 11:
                        if (i == textLength)
                            text = (text) + ch.ToString();
                        pos = 12;
                        break;
                    case 12:
                        if (i == textLength)
                            text = (text) + ch.ToString();
                        pos = 13;
                        break;
                    case 13:
                        if (i == textLength)
                            text = (text) + ch.ToString();
                        pos = 14;
                        break;
                }

            }
            return ch;
        }
    }
}
