/*
 * Pairs a hex with an integer build type, both set by the constructor.
 */
using UnityEngine;

public struct BuildTrackerStruct{

	public Hex hex;
	public int buildType;
	
	public BuildTrackerStruct(Hex hex, int buildType){
		this.hex = hex;
		this.buildType = buildType;
	}
	
}
