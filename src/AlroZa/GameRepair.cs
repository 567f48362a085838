/*
 * Repairs the game by passing the persistent data directory to CommonUtils.DispDirs, then
 * reinitialising the app configuration through its singleton manager.
 */
using System.IO;

namespace AlroZa {
    public class GameRepair {
        /// <summary>
        /// 修复游戏
        /// </summary>
        public static void GameRepairHandelr () {
            DirectoryInfo targetDir = new DirectoryInfo (Constant.PersistentDataPath);
            CommonUtils.DispDirs (targetDir);

            Singleton<AppConfigManager>.Instance.InitConfig ();
        }
    }
}
