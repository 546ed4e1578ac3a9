/*
 * A skill with no behaviour beyond its base; wrong data is logged rather than thrown, which leaves
 * _data null.
 */
namespace DalleMex.FightCore {
    public class EmptySkill : Skill {
        public EmptySkillData _data;
        
        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as EmptySkillData;
            if (_data == null) {
                Log.Error("Wrong data set to EmptySkill: " + data);
            }
        }
    }
}
