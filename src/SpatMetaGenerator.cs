using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using mpeg;
using UnityEngine;

/// <summary>
/// Writes a copy of an MP4 whose video track carries the spherical video metadata (a uuid box with
/// the GSpherical XML), using the mpeg box reader/writer. It runs off the frame loop and raises
/// OnSpatMetaInfoCreated when done, whether or not the copy was written, unless the caller passes raiseCreated false.
/// </summary>
public static class SpatMetaGenerator
{
    public static event Action OnSpatMetaInfoCreated;

    private const string SPHERICAL_XML = "<?xml version=\"1.0\"?><rdf:SphericalVideo xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns:GSpherical=\"http://ns.google.com/videos/1.0/spherical/\">" +
        "<GSpherical:Spherical>true</GSpherical:Spherical><GSpherical:Stitched>true</GSpherical:Stitched>" +
        "<GSpherical:StitchingSoftware>Spherical Metadata Tool</GSpherical:StitchingSoftware><GSpherical:ProjectionType>equirectangular</GSpherical:ProjectionType></rdf:SphericalVideo>";

    public static void Generate(string source, string target, bool raiseCreated = true)
    {
        Task.Run(() =>
        {
            try
            {
                Inject(source, target);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("spatial metadata {0} -> {1} failed: {2}", source, target, e.Message);
            }
            Action created = OnSpatMetaInfoCreated;
            if (raiseCreated && created != null)
            {
                created();
            }
        });
    }

    private static void Inject(string source, string target)
    {
        using (FileStream ins = new FileStream(source, FileMode.Open, FileAccess.Read))
        {
            List<Box> boxes = Container.LoadMultiple(ins, 0, ins.Length);
            Container moov = boxes == null ? null : boxes.Find(b => b.name == Constants.TAG_MOOV) as Container;
            if (moov == null)
            {
                throw new InvalidDataException("no moov box");
            }
            long oldSize = moov.GetSize();
            foreach (Box box in moov.boxList)
            {
                Container trak = box as Container;
                if (trak != null && trak.name == Constants.TAG_TRAK && IsVideoTrak(ins, trak))
                {
                    trak.Remove(Constants.TAG_UUID);
                    trak.Add(new Box { name = Constants.TAG_UUID, headerSize = 8, contents = SPHERICAL_XML, contentSize = 16 + SPHERICAL_XML.Length });
                }
            }
            moov.Resize();
            // Chunk offsets move by the growth of moov only when the media data follows it.
            Box mdat = boxes.Find(b => b.name == Constants.TAG_MDAT);
            long delta = mdat != null && mdat.position > moov.position ? moov.GetSize() - oldSize : 0;
            using (FileStream outs = new FileStream(target, FileMode.Create))
            {
                foreach (Box box in boxes)
                {
                    box.Save(ins, outs, delta);
                }
            }
        }
    }

    private static bool IsVideoTrak(FileStream ins, Container trak)
    {
        Container mdia = trak.boxList.Find(b => b.name == Constants.TAG_MDIA) as Container;
        Box hdlr = mdia == null ? null : mdia.boxList.Find(b => b.name == Constants.TAG_HDLR);
        if (hdlr == null)
        {
            return false;
        }
        // hdlr content: 4 bytes version and flags, 4 bytes pre-defined, then the handler type.
        byte[] type = new byte[4];
        ins.Seek(hdlr.GetContentStartPosition() + 8, SeekOrigin.Begin);
        ins.Read(type, 0, 4);
        return Encoding.ASCII.GetString(type) == Constants.TRAK_TYPE_VIDE;
    }
}
