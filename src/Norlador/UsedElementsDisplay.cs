/*
 * Rebuilds a rich-text list every LateUpdate, counting the enabled heads and the enabled rods of
 * each type from the static scene lists. Types with a count of zero are left out. LateUpdate runs
 * after the kills and spawns done in Update, so the counts match the current frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Norlador {
    public class UsedElementsDisplay: MonoBehaviour {
        private Text text;

        private void Awake () {
            text = GetComponent<Text>();
        }

        private void LateUpdate () {
            string list = "";
            int count = 0;

            list += "<b><color='#44BFFF'>▼ Lista użytych elementów:</color></b>";
            list += "\n";

            // headsInScene holds only enabled heads, so killed heads are not counted.
            count = HeadElement.headsInScene.Count;
            if(count > 0) {
                list += "<b>Głowica:</b>";
                list += "\t";
                list += count.ToString();
                list += "\n";
            }

            // rodsInScene is filtered once per rod type, and each count gets its own line.
            count = RodElement.rodsInScene.Where(o => o.type == NorladorElement.Types.rod1000).Count();
            if(count > 0) {
                list += "<b>Kształtownik 1000,00mm:</b>";
                list += "\t";
                list += count.ToString();
                list += "\n";
            }

            count = RodElement.rodsInScene.Where(o => o.type == NorladorElement.Types.rod1495).Count();
            if(count > 0) {
                list += "<b>Kształtownik 1494,82mm:</b>";
                list += "\t";
                list += count.ToString();
                list += "\n";
            }

            count = RodElement.rodsInScene.Where(o => o.type == NorladorElement.Types.rodOther).Count();
            if(count > 0) {
                list += "<b>Kształtownik nietypowy:</b>";
                list += "\t";
                list += count.ToString();
                list += "\n";
            }

            // With no elements, only the header line is shown.
            text.text = list;
        }
    }
}
