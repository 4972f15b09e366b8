using UnityEngine;


public class IPowerUp : MonoBehaviour {

}
