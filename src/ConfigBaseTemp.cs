/*
 * Serializable base for config rows; every Get(id) lookup shown keys on id.
 */
using System;
using UnityEngine;
using LitJson;

namespace Game
{
	[System.Serializable]
	public class ConfigBaseTemp
	{
		public int id;
	}
}
