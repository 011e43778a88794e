/*
 * Describes one ship type as a plain data record. Its id field is marked indexed and unique with
 * attributes from Sqo.Attributes. The full constructor copies its arguments into fields and builds
 * the armor, cannon and engine name arrays from a prefix and a count.
 */
using UnityEngine;
using Sqo.Attributes;

public class ShipModel {

    [Index]
    [UniqueConstraint]
    public int id;
    public string name;
    public string prefabName;
    public string[] armors;
    public string[] cannons;
    public string[] engines;
    public string body;
    public float distanceFromCamera;
    public float distanceFromCameraStarport;
    public string icon;
    public string warpingCamera;
    public float sizeFactorInMap;
    public float mass;
    public float battleMass;

    /// <summary>
    /// Leaves every field at its default, so the arrays are null rather than empty.
    /// </summary>
    public ShipModel() { }
    
    public ShipModel(int _id, string _name = "", string _prefabName = "", string _body = "",
        int _armorCount = 0, string armorPrefix = "",
        int _cannonCount = 0, string cannonPrefix = "",
        int _engineCount = 0, string enginePrefix = "", float _distanceFromCamera = 5,
        string _icon = "", float _distanceFromCameraStarport = 10, string _warpingCamera = "", float _sizeFactorInMap = 1, 
        float _mass = 1, float _battleMass = 1) {
        id = _id;
        name = _name;
        prefabName = _prefabName;
        // Each name is the prefix plus a two-digit, 1-based number: prefix "A" with count 3 gives
        // A01, A02, A03. A count of 0 gives an empty array, and a negative count throws when the
        // array is created.
        armors = new string[_armorCount];
        for (int i = 0; i < _armorCount; i++) {
            armors[i] = string.Format("{0}{1:D2}", armorPrefix, i + 1);
        }
        cannons = new string[_cannonCount];
        for (int i = 0; i < _cannonCount; i++) {
            cannons[i] = string.Format("{0}{1:D2}", cannonPrefix, i + 1);
        }
        engines = new string[_engineCount];
        for (int i = 0; i < _engineCount; i++) {
            engines[i] = string.Format("{0}{1:D2}", enginePrefix, i + 1);
        }
        body = _body;
        distanceFromCamera = _distanceFromCamera;
        distanceFromCameraStarport = _distanceFromCameraStarport;
        icon = _icon;
        warpingCamera = _warpingCamera;
        sizeFactorInMap = _sizeFactorInMap;
        mass = _mass;
        battleMass = _battleMass;
    }

    public int OID { get; set; }
}
