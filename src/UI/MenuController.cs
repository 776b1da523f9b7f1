/*
 * Declares an empty MenuController class in the UI namespace.
 */
using UnityEngine;

namespace UI
{
    public class MenuController
    {
        
    }
}
