/*
 * Pairs a transform with an integer list, created empty so callers can add directly.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Torletia
{

	class FloatingObject
	{
		public Transform t;
		public List<int> vertices = new List<int>();
	}

}
