/*
 * An empty component that runs in edit mode and defines no behaviour.
 */
using UnityEngine;

namespace Components
{
    [ExecuteInEditMode]
    public class LevelItemHelper : MonoBehaviour
    {
        
    }
}
