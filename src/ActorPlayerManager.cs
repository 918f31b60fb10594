/*
 * Builds a lookup table of AI opponents from parsed design-database JSON and serves it through a
 * lazily created singleton. Init walks the AceGearAI sheet and starts each entry from a template
 * plane fetched from PlaneManager. It then overrides that plane's HP, SP and four skills and
 * stores an ActorPlayerInfo under the entry's key. GetActorPlayerInfo later looks an entry up by
 * number. Init relies on PlaneManager already holding the template planes.
 */
using UnityEngine;

using System.Collections.Generic;
using DuelX;

public class ActorPlayerManager : MonoBehaviour
{
    static private ActorPlayerManager _instance;
    private Dictionary<string, ActorPlayerInfo>  _actors = new Dictionary<string, ActorPlayerInfo>();

    //------------------------------------------------------------------------------------------------------
    // property
    //------------------------------------------------------------------------------------------------------
    static public ActorPlayerManager instance
    {
        get
        {
            if(_instance == null)
            {
                // Created on first access by adding this component to a new GameObject.
                _instance = new GameObject("ActorPlayerManager").AddComponent<ActorPlayerManager>();
            }
            return _instance;
        }
    }

    //------------------------------------------------------------------------------------------------------
    // public
    //------------------------------------------------------------------------------------------------------
    public ActorPlayerInfo GetActorPlayerInfo(int num)
    {
        // Keys are the sheet's entry keys as strings, so 12 looks up "12". An unknown number
        // throws KeyNotFoundException.
        return _actors[num.ToString()];
    }

    public void Init(Dictionary<string, object> json)
    {
        // Clearing first lets Init run again without Add throwing on keys that are already
        // present.
        if(_actors.Count > 0)
            _actors.Clear();

        Dictionary<string, object> aceGearAI = json["DualX_Design_Database - D_AceGearAI"] as Dictionary<string, object>;
        PlaneManager GearMng = PlaneManager.instance;

        foreach (KeyValuePair<string, object> entry in aceGearAI)
        {
            Dictionary<string, object> dict = entry.Value as Dictionary<string, object>;

            // The template is wrapped in a new PlaneInfo, and the HP, SP and skill overrides below
            // are applied to that new object.
            PlaneInfo planeInfo = new PlaneInfo(GearMng.GetPlaneInfo(int.Parse(dict["TemplateID"].ToString())));
            planeInfo.SetHp(int.Parse(dict["HP"].ToString()));
            planeInfo.SetSp(int.Parse(dict["SP"].ToString()));
            List<SkillKind> skillKinds = new List<SkillKind>();
            skillKinds.Add((SkillKind)int.Parse(dict["Skill1"].ToString()));
            skillKinds.Add((SkillKind)int.Parse(dict["Skill2"].ToString()));
            skillKinds.Add((SkillKind)int.Parse(dict["Skill3"].ToString()));
            skillKinds.Add((SkillKind)int.Parse(dict["Skill4"].ToString()));
            planeInfo.SetSkillKinds(skillKinds);

            // The name key is the entry key padded to four digits, so key "7" gives "Actor0007". A
            // non-numeric key, or any field that fails to parse, makes the Parse call throw.
            _actors.Add(entry.Key, new ActorPlayerInfo(
                                                int.Parse(dict["Level"].ToString()),
                                                 string.Format("Actor{0:D4}", int.Parse(entry.Key)),
                                                 planeInfo,
                                                Calculator.EnumPars<AIType>(dict["AIType"].ToString()),
                                                (SkillKind)int.Parse(dict["FavoriteSkill"].ToString()),
                                                float.Parse(dict["MoveArea"].ToString()),
                                                float.Parse(dict["MoveRange"].ToString()),
                                                float.Parse(dict["DefenceTime"].ToString()),
                                                float.Parse(dict["MarkTime"].ToString())
                                                ));


        }   
    }
}
