/*
 * Holds a list of integers, storing the reference its constructor receives.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotonDataObject 
{
	public List<int> list = new List<int>();
    public PhotonDataObject(List<int> list)
    {
        this.list = list;
    }
}
