/*
 * Carries the placement settings for one extra object added to a level and does nothing beyond
 * storing them. Each of the five constructors forwards to Init, and the shorter ones pass defaults
 * for the trailing arguments: no anti-z-fighting exemption, runway 0, not permanent and a null id.
 */
using UnityEngine;

public class RW_AdditionalLevelObject {
	public RW_AdditionalLevelObject(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName, bool _noAntiZFighting,int _runway, bool _isPermanentElement, string _id) {
		Init(_ident, _reverse, _position, _angle, pathName, _noAntiZFighting, _runway, _isPermanentElement, _id);
	}
	public RW_AdditionalLevelObject(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName, bool _noAntiZFighting, int _runway, bool _isPermanentElement) {
		Init(_ident, _reverse, _position, _angle, pathName, _noAntiZFighting, _runway, _isPermanentElement, null);
	}
	public RW_AdditionalLevelObject(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName, bool _noAntiZFighting, int _runway) {
		Init(_ident, _reverse, _position, _angle, pathName, _noAntiZFighting, _runway, false, null);
	}
	public RW_AdditionalLevelObject(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName, bool _noAntiZFighting) {
		Init(_ident, _reverse, _position, _angle, pathName, _noAntiZFighting, 0, false, null);
	}
	public RW_AdditionalLevelObject(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName) {
		Init(_ident, _reverse, _position, _angle, pathName, false, 0, false, null);
	}
	
	/// <summary>
	/// This is the only place the fields are assigned, so a new field means changing Init and every
	/// constructor that calls it.
	/// </summary>
	private void Init(string _ident, bool _reverse, Vector3 _position, Vector3 _angle, string pathName, bool _noAntiZFighting, int _runway, bool _isPermanentElement, string _id) {
		ident = _ident;
		reverse = _reverse;
		localPosition = _position;
		localEuler = _angle;
		resourcePath = pathName;
		noAntiZFighting = _noAntiZFighting; // true - don't move
		runway = _runway;
		isPermanentElement = _isPermanentElement;
		id = _id;
	}

// ------------------------------------------------------------------------
	public string ident;
	public bool reverse;
	public int runway; // 0 is nothing specific and 1 is LE and 2 is HE
	
	public Vector3 localPosition;
	public Vector3 localEuler;
	
	public string resourcePath;
	public bool noAntiZFighting; 
	
	/// <summary>
	/// Stays false unless it is set through the eight- or nine-argument constructor.
	/// </summary>
	public bool isPermanentElement;
	/// <summary>
	/// Null unless the nine-argument constructor is used.
	/// </summary>
	public string id;	// Id for the element
}
