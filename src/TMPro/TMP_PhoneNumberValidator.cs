/*
 * Formats digits as they are typed into the pattern (XXX) XXX-XXXX. Each accepted digit is added
 * at the end of the text. The opening parenthesis, the closing parenthesis with its space, and the
 * hyphen are inserted when the text reaches the lengths where they belong. The caret is then moved
 * to the new end of the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

namespace TMPro {
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        /// <summary>
        /// function to validate Phone Number (XXX) XXX-XXXX to accept only 10 numbers and arranging it.
        /// </summary>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Anything but an ASCII digit is rejected with the zero character, and the text and
            // caret stay unchanged.
            if (ch < '0' || ch > '9')
            {
                return (char)0;
            }
      
            int n = text.Length;
          
            // Only the case whose index equals the current length changes the text. The caret is
            // overwritten on every pass, so it ends with the value set by that case. Past length
            // 13 the text is left as it is and the caret ends at 14.
            for (int i = 0; i < n + 1; i++)
            {
                switch (i)
                {
                    // Empty text becomes "(" plus the digit, so 2 is its new length.
                    case 0:
                        if (i == n)
                            text = "(" + ch;

                        pos = 2;
                        break;
                    case 1:
                        if (i == n)
                            text = text + ch;

                        pos = 2;
                        break;
                    case 2:
                        if (i == n)
                            text = text + ch;

                        pos = 3;
                        break;
                    case 3:
                        // With "(55" and the digit 5, the text becomes "(555) ", which is six
                        // characters long, hence a caret position of 6.
                        if (i == n)
                            text = text + ch + ") ";//Concatenating " "  to automatically insert space when count is reach to 4.

                        pos = 6;
                        break;
                    case 4:
                        // Cases 4 and 5 add whatever part of ") " is missing before the digit, so
                        // the text is seven characters long either way.
                        if (i == n)
                            text = text + ") " + ch;

                        pos = 7;
                        break;
                    case 5:
                        if (i == n)
                            text = text + " " + ch;

                        pos = 7;
                        break;
                    case 6:
                        if (i == n)
                            text = text + ch;

                        pos = 7;
                        break;
                    case 7:
                        if (i == n)
                            text = text + ch;

                        pos = 8;
                        break;
                    case 8:
                        // "(555) 12" plus the digit 3 becomes "(555) 123-", which is ten
                        // characters long.
                        if (i == n)
                            text = text + ch + "-";//same as above for " "

                        pos = 10;
                        break;
                    case 9:
                        if (i == n)
                            text = text + "-" + ch;

                        pos = 11;
                        break;
                    case 10:
                        if (i == n)
                            text = text + ch;

                        pos = 11;
                        break;
                    case 11:
                        if (i == n)
                            text = text + ch;

                        pos = 12;
                        break;
                    case 12:
                        if (i == n)
                            text = text + ch;

                        pos = 13;
                        break;
                    case 13:
                        if (i == n)
                            text = text + ch;

                        pos = 14;
                        break;
                }
            }
            return ch; //passing character to textMeshProUGUI Text Input
           
        }
    }  
}
