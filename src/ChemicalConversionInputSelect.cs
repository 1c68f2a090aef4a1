/*
 * Component whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class ChemicalConversionInputSelect : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
