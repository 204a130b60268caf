/*
 * Writes the positions of a queue of waypoint objects to an XML file and reads them back as a
 * queue of vectors. SaveWaypoints writes one Pos element per object, holding x, y and z as
 * comma-separated text. LoadWaypoints fetches the same file through Resources by scene id and
 * parses each Pos back into a Vector3. The write path sits under Assets/Resources and the read
 * path is relative to Resources, so one scene id names the same file for both. The queue order is
 * kept both ways.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class WaypointManager : MonoBehaviour
{
    /// <summary>
    /// A null queue writes nothing. Errors are logged instead of thrown, and the finally block
    /// closes the writer even when writing fails partway.
    /// </summary>
    public static void SaveWaypoints(Queue<GameObject> _waypoints, string _sceneId)
    {
        if (_waypoints == null) return;

        XmlTextWriter writer = null;

        try
        {
            writer = new XmlTextWriter("Assets/Resources/Xml/Waypoints/" + _sceneId + ".xml", Encoding.UTF8);

            writer.WriteStartElement("Waypoints");
            // Newlines are written as text content so that each element lands on its own line of
            // the file.
            writer.WriteString("\n");

            foreach (GameObject w in _waypoints)
            {
                writer.WriteStartElement("Pos");
                // Each axis is rounded to two decimals with a dot separator, whatever the
                // machine's culture. For example, (1.234, 0, -5.678) becomes "1.23,.00,-5.68".
                writer.WriteString(w.transform.position.x.ToString("#.00", CultureInfo.InvariantCulture) + "," + w.transform.position.y.ToString("#.00", CultureInfo.InvariantCulture) + "," + w.transform.position.z.ToString("#.00", CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteString("\n");
            }

            writer.WriteEndElement();
            writer.WriteString("\n");

            Debug.Log("Saved " + _waypoints.Count + " waypoints");

        }
        catch (Exception e)
        {
            Debug.LogError("Save level waypoints failed: " + e.Message);
        }
        finally
        {
            if (writer != null)
            {
                writer.Close();
            }
        }
    }

    /// <summary>
    /// Returns null for an empty id, or when the resource can't be loaded, because reading text
    /// from a null asset throws inside the try.
    /// </summary>
    public static Queue<Vector3> LoadWaypoints(string _sceneId)
    {
        if (String.IsNullOrEmpty(_sceneId)) return null;

        XmlTextReader reader = null;

        try
        {
            TextAsset text = Resources.Load("Xml/Waypoints/" + _sceneId) as TextAsset;
            byte[] buffer = UTF8Encoding.UTF8.GetBytes(text.text);
            MemoryStream stream = new MemoryStream(buffer);
            reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
        }
        catch (Exception e)
        {
            Debug.LogError("Load level waypoints failed: " + e.Message);
            return null;
        }

        Vector3 pos;
        string nodeString = String.Empty;
        Queue<Vector3> res = new Queue<Vector3>();

        reader.ReadToFollowing("Waypoints");
        while (reader.Read())
        {
            // ReadElementContentAsString moves the reader past the element's end tag before the
            // loop calls Read again.
            if (reader.Name == "Pos")
            {
                nodeString = reader.ReadElementContentAsString();
                string[] props = nodeString.Split(new char[] { ',' });
                // Each Pos must hold three comma-separated numbers in the order x, y, z, as
                // SaveWaypoints writes them.
                pos.x = XmlConvert.ToSingle(props[0]);
                pos.y = XmlConvert.ToSingle(props[1]);
                pos.z = XmlConvert.ToSingle(props[2]);
                res.Enqueue(pos);
            }
        }

        if (reader != null)
        {
            reader.Close();
        }

        return res;
    }

}
