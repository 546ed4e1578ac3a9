/*
 * IdPool of DungeonMapStripBehaviour prefabs that only renames its warnings.
 */
namespace DalleMex.Presentation {

	public class DungeonMapStripPool : IdPool<DungeonMapStripBehaviour> {

		public override void OnGameContextReady() {
			base.OnGameContextReady();
			_poolName = "DungeonMapStripPool";
		}
	}
}
