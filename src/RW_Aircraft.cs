/*
 * Holds one aircraft's serializable settings: identity, cockpit, performance figures, failure
 * flags and colours. It uses the failure flags to filter the skill list fetched for its ID.
 * GetSkillsAvailable pulls the player's skills for ID when a server object exists, strips
 * Failure-class skills whose flag is off, and returns the rest. Equality and hashing both come
 * from ID, whose hash is cached on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains all data about an aircraft.
/// </summary>
[System.Serializable]
public class RW_Aircraft
{
    /// <summary>
    /// Cache for GetHashCode, where -1 means not yet computed; an ID whose hash really is -1 is
    /// simply rehashed on every call.
    /// </summary>
    private int m_idHascCode = -1;

    public string ID;

    public string cockpitID;
    public string cockpitInstrumentName;

    public float iconSize = 40;

    public string[] EquipmentIataPrefix;
    public string title;
    public int iconIndex;
    public int seatings;

    public int maxLoad;
    public float VSClean;

    public float takeoffSpeed = 77;
    public float VLO;
    public float landingSpeed = 67;

    public float takeoffRampTime = 300;
    public float landingRampTime = 900;

    public float CruiseAltitude = 11000;
    public float shortCruiseAltitude = 7000;
    public float maxSpeed;

    public float rangeMinKm;
    public float rangeMaxKm = 10000;

    public int engines = 2;

    /// <summary>
    /// Each flag below gates one or more Failure skill IDs in GetSkillsAvailable, and a false flag
    /// removes the matching skill. Tank and engine skills go only when every relevant flag is
    /// false.
    /// </summary>
    [Header("Failures")]
    public bool failureSpeedSensor = true;

    public bool failureAltitudeSensor = true;
    public bool failureASM = true;

    public bool failureLeftTank = true;
    public bool failureRightTank = true;

    public bool failureAirBrake = true;
    public bool failureGear = true;

    public bool failureEngine1 = true;
    public bool failureEngine2 = true;
    public bool failureEngine3 = false;
    public bool failureEngine4 = false;

    public bool failureFlaps = true;
    public bool failureTurn = true;
    public bool failureInversor = true;
    public bool failureDeflate = true;
    public bool failureRudder = true;
    public bool failureBrake = true;
    public bool failureRadar = true;

    public Color color1;
    public Color color2;
    public Color color3;

    /// <summary>
    /// Returns skills available to equip in this aircraft
    /// </summary>
    public List<SkillData> GetSkillsAvailable() {
        // This list stays empty when there is no server object, so the method then returns an
        // empty list.
        List<SkillData> skills = new List<SkillData>();

        if (ApplicationContext.current.serverPlayFab != null)
        {
            skills = ApplicationContext.current.serverPlayFab.playerData.GetSkillsAvailable(ID);
        }
        
        // res holds only the Failure-class skills, and the removals below act on it; skills of
        // other classes are never filtered.
        List<SkillData> res = skills.FindAll(delegate (SkillData s) {
            return s.ClassEnum == SkillData.SkillClass.Failure;
        });

        if(!failureSpeedSensor) {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "sensorspeed";
            });
        }

        if(!failureAltitudeSensor) {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "sensoraltitude";
            });
        }

        if(!failureASM) {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "asm";
            });
        }

        // Tank skills go only when both tanks are off; either tank alone keeps both tankbroken and
        // tankempty.
        if (!failureLeftTank && !failureRightTank)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "tankbroken" || a.SkillID == "tankempty";
            });
        }

        if (!failureAirBrake)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "airbrake";
            });
        }

        if (!failureGear)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "gear";
            });
        }

        // The engine count picks which flags matter: 1 checks engine 1, 2 checks engines 1 and 2,
        // and any other value (including 0 or 3) needs all four false. Example: engines = 2 with
        // failureEngine1 false and failureEngine2 true keeps the engine skill.
        if (engines == 1)
        {
            if (!failureEngine1)
            {
                res.RemoveAll(delegate (SkillData a) {
                    return a.SkillID == "engine";
                });
            }
        }
        else if(engines == 2)
        {
            if (!failureEngine1 && !failureEngine2)
            {
                res.RemoveAll(delegate (SkillData a) {
                    return a.SkillID == "engine";
                });
            }
        } else
        {
            if (!failureEngine1 && !failureEngine2 && !failureEngine3 && !failureEngine4)
            {
                res.RemoveAll(delegate (SkillData a) {
                    return a.SkillID == "engine";
                });
            }
        }

        if (!failureFlaps)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "flaps";
            });
        }

        if (!failureTurn)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "turn";
            });
        }

        if (!failureInversor)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "inversor";
            });
        }

        if (!failureDeflate)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "deflate";
            });
        }

        if (!failureRudder)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "rudder";
            });
        }

        if (!failureBrake)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "brake";
            });
        }

        if (!failureRadar)
        {
            res.RemoveAll(delegate (SkillData a) {
                return a.SkillID == "radar";
            });
        }

        // Failure skills stay only where the flags above left them in res; other classes stay.
        skills.RemoveAll(s => s.ClassEnum == SkillData.SkillClass.Failure && !res.Contains(s));
        // The result is the same list object that playerData returned, edited in place by the
        // RemoveAll above.
        return skills;
    }

    /// <summary>
    /// ID is hashed once and then cached, so ID must be non-null on the first call, and later
    /// changes to ID do not change the hash.
    /// </summary>
    public override int GetHashCode() {
        if (m_idHascCode == -1)
            m_idHascCode = ID.GetHashCode();

        return m_idHascCode;
    }

    /// <summary>
    /// Two aircraft count as equal when their cached ID hashes match; a null or non-RW_Aircraft
    /// argument gives false.
    /// </summary>
    public override bool Equals(object obj) {
        RW_Aircraft aircraft = obj as RW_Aircraft;

        if (aircraft != null)
            return GetHashCode().Equals(aircraft.GetHashCode());

        return false;
    }
}
