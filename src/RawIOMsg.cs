/*
 * Declares an empty message class with a do-nothing constructor and no fields.
 */
using UnityEngine;

public class RawIOMsg {

	public RawIOMsg()
	{

	}
}
