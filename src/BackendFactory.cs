/*
 * Lazily creates one shared CasinoBackend on the first request and returns that same instance on
 * every later call.
 */
using UnityEngine;

public static class BackendFactory {
	private static IBackendInterface backendInstance;
	
	public static IBackendInterface GetBackendInstance() {
		if( backendInstance == null ) {
			backendInstance = new CasinoBackend();
			
		}
	
		return backendInstance;
	}
}
