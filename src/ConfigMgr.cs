/*
 * Builds every config table when a ConfigMgr is created, each from the JSON file of the same name
 * under Resources/Config. Each table passes cache as true, so a later map of the same row type and
 * path reuses the parsed rows instead of reading the file again. A missing file logs an error and
 * leaves its table empty.
 */
namespace Game
{
    /// <summary>
    /// The game's config tables, loaded once at start.
    /// </summary>
    public class ConfigMgr
    {
        public ConfigMap<BuyuElementTemp> BuyuElementConfig = new ConfigMap<BuyuElementTemp>("BuyuElement", true);
        public ConfigMap<CatSoundTemp> CatSoundConfig = new ConfigMap<CatSoundTemp>("CatSound", true);
        public ConfigMap<ElementTrackTemp> ElementTrackConfig = new ConfigMap<ElementTrackTemp>("ElementTrack", true);
        public ConfigMap<FishTemp> FishConfig = new ConfigMap<FishTemp>("Fish", true);
        public ConfigMap<FishingBgmTemp> FishingBgmConfig = new ConfigMap<FishingBgmTemp>("FishingBgm", true);
        public ConfigMap<GameTemp> GameConfig = new ConfigMap<GameTemp>("Game", true);
        public ConfigMap<MusicTemp> MusicConfig = new ConfigMap<MusicTemp>("Music", true);
        public ConfigMap<ShipTemp> ShipConfig = new ConfigMap<ShipTemp>("Ship", true);
        public ConfigMap<SpecialItemTemp> SpecialItemConfig = new ConfigMap<SpecialItemTemp>("SpecialItem", true);
    }
}
