/*
 * Creates one shared StoreLogic on the first read of Instance and returns that same object on
 * every later read.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public static class StoreController
{
	private static IStoreLogic instance;

	public static IStoreLogic Instance { get {
			return instance ?? (instance = new StoreLogic());
		} }
}
