/*
 * Loads an XML text resource, parses it and builds a LevelsSet with one Episode per "Episode"
 * element, each holding a OneLevel for every element child in document order. Levels within an
 * episode are chained through NextLevel. MaxScore and RavelsCount are not set here, so they stay
 * 0.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

public class LevelSetParser
{
    public static LevelsSet GetLevelSet(string _xmlResource)
    {
        LevelsSet levelsSet = new LevelsSet();
        List<Episode> episodes = new List<Episode>();

        // A missing resource makes the cast give null, so reading asset.text throws; a resource of
        // another type throws on the cast itself.
        UnityEngine.TextAsset asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(_xmlResource);
        byte[] byteArray = Encoding.UTF8.GetBytes(asset.text);
        MemoryStream stream = new MemoryStream(byteArray);

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(stream);

        // Matches Episode elements at any depth, not only direct children of the root.
        XmlNodeList episodesNodeList = doc.GetElementsByTagName("Episode");
        foreach (XmlNode episode in episodesNodeList)
        {
            // name, texBackGround and needToOpen are required: a missing attribute yields a null
            // node and .Value throws.
            string name = episode.Attributes["name"].Value;
            string texBackGround = episode.Attributes["texBackGround"].Value;
            int needToOpen;
            // The parse result is ignored, so a non-numeric value leaves needToOpen at 0.
            int.TryParse(episode.Attributes["needToOpen"].Value, out needToOpen);
            Episode ep = new Episode() { Name = name, TextureBackGroundName = texBackGround, NeedToOpen = needToOpen, Levels = new List<OneLevel>() };

            foreach (XmlNode level in episode.ChildNodes)
            {
                // Whitespace and comment nodes are skipped; any element child counts as a level
                // whatever its tag name.
                if (level.NodeType != XmlNodeType.Element) continue;
                string buttonId = level.Attributes["buttonId"].Value;
                string sceneId  = level.Attributes["sceneId"].Value;
                
                ep.Levels.Add(new OneLevel() { ButtonId = buttonId, SceneId = sceneId });
                // Each new level becomes its predecessor's NextLevel: adding the third sets
                // Levels[1].NextLevel to Levels[2]; the last level keeps null, and no link crosses
                // episodes.
                if (ep.Levels.Count > 1)
                {
                    ep.Levels[ep.Levels.Count - 2].NextLevel = ep.Levels[ep.Levels.Count - 1];
                }
            }

            episodes.Add(ep);
        }


        levelsSet.Episodes = episodes;
        return levelsSet;
    }
}
public class LevelsSet
{
    public List<Episode> Episodes { get; set; }
}
public class Episode
{
    public string Name { get; set; }

    public string TextureBackGroundName { get; set; }

    public int NeedToOpen { get; set; }

    public List<OneLevel> Levels { get; set; }
}
public class OneLevel
{
    public OneLevel NextLevel { get; set; }

    public string ButtonId { get; set; }

    public string SceneId { get; set; }

    public int MaxScore { get; set; }

    public int RavelsCount { get; set; }
}
