/*
 * Accepts only ASCII digits: a digit is appended to the end of the text and the caret moves
 * forward by one, and any other character returns the zero character.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text = text + ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
