using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads a video's stream information from its MP4 boxes: the duration from moov/mvhd and the
/// frame count from the video track's sample table (stsz). It transcodes nothing; what it cannot
/// read stays 0.
/// </summary>
public static class PIConverter
{
    private static PIVideoStreamInfo _Info = new PIVideoStreamInfo();
    private static int _FrameCount;

    public static void Init(string path)
    {
        _Info = new PIVideoStreamInfo();
        _FrameCount = 0;
        try
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                long[] moov = Find(r, new long[] { 0, r.BaseStream.Length }, "moov");
                long[] mvhd = Find(r, moov, "mvhd");
                if (mvhd != null)
                {
                    r.BaseStream.Seek(mvhd[0], SeekOrigin.Begin);
                    bool v1 = r.ReadByte() == 1;
                    // Skips the flags and the creation and modification times.
                    r.BaseStream.Seek(v1 ? 19 : 11, SeekOrigin.Current);
                    long timescale = ReadUInt(r, 4);
                    long duration = ReadUInt(r, v1 ? 8 : 4);
                    _Info.duration = timescale > 0 ? duration * 1000000 / timescale : 0;
                }
                foreach (long[] trak in FindAll(r, moov, "trak"))
                {
                    long[] mdia = Find(r, trak, "mdia");
                    long[] hdlr = Find(r, mdia, "hdlr");
                    if (hdlr == null)
                    {
                        continue;
                    }
                    r.BaseStream.Seek(hdlr[0] + 8, SeekOrigin.Begin);
                    if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "vide")
                    {
                        continue;
                    }
                    long[] stsz = Find(r, Find(r, Find(r, mdia, "minf"), "stbl"), "stsz");
                    if (stsz != null)
                    {
                        r.BaseStream.Seek(stsz[0] + 8, SeekOrigin.Begin);
                        _FrameCount = (int)ReadUInt(r, 4);
                    }
                    break;
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogErrorFormat("PIConverter cannot read {0}: {1}", path, e.Message);
        }
    }

    public static PIVideoStreamInfo GetVideoStreamInfo()
    {
        return _Info;
    }

    /// <summary>
    /// Frame count of the video last given to Init; Deinit keeps it.
    /// </summary>
    public static int GetFrameCount()
    {
        return _FrameCount;
    }

    public static void Deinit()
    {
        _Info = new PIVideoStreamInfo();
    }

    private static long[] Find(BinaryReader r, long[] region, string type)
    {
        List<long[]> found = FindAll(r, region, type);
        return found.Count > 0 ? found[0] : null;
    }

    /// <summary>
    /// Content start and end of each box of the type lying directly in the region (a content
    /// start and end); a null region has none.
    /// </summary>
    private static List<long[]> FindAll(BinaryReader r, long[] region, string type)
    {
        List<long[]> found = new List<long[]>();
        long pos = region == null ? 0 : region[0];
        while (region != null && pos + 8 <= region[1])
        {
            r.BaseStream.Seek(pos, SeekOrigin.Begin);
            long size = ReadUInt(r, 4);
            string name = Encoding.ASCII.GetString(r.ReadBytes(4));
            int header = 8;
            if (size == 1)
            {
                size = ReadUInt(r, 8);
                header = 16;
            }
            else if (size == 0)
            {
                size = region[1] - pos;
            }
            if (size < header)
            {
                break;
            }
            if (name == type)
            {
                found.Add(new long[] { pos + header, pos + size });
            }
            pos += size;
        }
        return found;
    }

    private static long ReadUInt(BinaryReader r, int bytes)
    {
        long value = 0;
        for (int i = 0; i < bytes; i++)
        {
            value = (value << 8) | r.ReadByte();
        }
        return value;
    }
}
