using UnityEngine;
using System.Text.RegularExpressions;

public class MellavioObject : MonoBehaviour {

    //setting default tag and removing Clone from name

	void Start () {
        // The tag "MellavioObject" must exist in the project tag list or setting it throws.
        gameObject.tag = "MellavioObject";

        // Splitting on "(Clone)" keeps only the text before it, so instantiated copies keep their
        // prefab name.
        name = Regex.Split( name, "\\(Clone\\)", RegexOptions.IgnoreCase )[0];
	}

}
