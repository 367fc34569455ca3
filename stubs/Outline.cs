// Stand-in for the outline effect cakeslice.Outline: an enabled flag and a colour index; nothing is drawn.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}
