/*
 * OnDropSack calls DropSack on the first SantaClausConfig found in the scene.
 */
using UnityEngine;

using SantaClaus;

public class SantaClausEvents : MonoBehaviour
{
		void Start ()
		{
		
		}

		void Update ()
		{
		
		}

		void OnDropSack ()
		{
				SantaClausConfig atributos = FindObjectOfType(typeof(SantaClausConfig)) as SantaClausConfig;
				atributos.DropSack();
		}
}
