/*
 * Reads an MP4 or QuickTime file into a tree of boxes, where Box is a leaf and Container holds
 * child boxes. Container.GetInstanceFromLoad decides from the tag whether a box is a leaf, an SA3D
 * box or a container, and recurses through LoadMultiple for children. The tree can then be edited
 * with Add, Remove or by setting contents. Resize must run before Save so that every header gets
 * correct sizes. Save writes the tree to a new stream, copying unchanged bytes from the source,
 * and shifts chunk offsets in stco and co64 tables by delta so they still point at the media data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;

namespace mpeg
{
    /// <summary>
    /// position is where the box header starts in the source file. headerSize is 8, or 16 when the
    /// 32-bit size is 1 and a 64-bit size follows. contentSize excludes the header. Non-empty
    /// contents replaces the source body on Save.
    /// </summary>
    public class Box
    {
        public string name;
        public long position;
        public int headerSize;
        public long contentSize;
        public string contents;
        public Box()
        {
        }

        /// <summary>
        /// Reads the big-endian 32-bit size and four-character tag at position. Example: size 1,
        /// tag mdat, then a 64-bit size of 0x100000010 gives headerSize 16 and contentSize
        /// 0x100000000. Returns null for a size below 8, which includes 0, or when the box would
        /// pass end. The stream is left just after the header.
        /// </summary>
        public static Box GetInstanceFromLoad(FileStream fs, long position, long end)
        {
            fs.Seek(position, SeekOrigin.Begin);
            int headerCount = 8;
            long size = IOUtil.ReadUInt32(fs);
            Debug.LogFormat("Box Size = {0}", size);
            string tag = IOUtil.ReadString(fs, 4);
            Debug.LogFormat("Box Name = {0}", tag);
            if (size == 1)
            {
                size = (long)IOUtil.ReadUInt64(fs);
                headerCount = 16;
            }
            if (size < 8)
            {
                Debug.LogFormat("error, invalid size:{0} in LeafBox:{1} at:{2}", size, tag, position);
                return null;
            }
            if (position + size > end)
            {
                Debug.LogFormat("error, leafBox size excced:{0}", position + size);
                return null;
            }
            Box box = new Box();
            box.name = tag;
            box.position = position;
            box.headerSize = headerCount;
            box.contentSize = size - headerCount;
            if (box.name == "uuid")
                Debug.Log("22222222222222:"+box.contentSize);
            return box;

        }
        /// <summary>
        /// Copies size bytes from the current position of ins in 64 MiB blocks, so a large body
        /// never needs one buffer of its full length; for example, 150 MiB is copied as 64, 64 and
        /// 22.
        /// </summary>
        public static void TagCopy(FileStream ins, FileStream outs, long size)
        {
            int blockSize = 1024 * 1024 * 64;
            while (size > blockSize)
            {
                IOUtil.ReadAndWrite(ins, outs, blockSize);
                size -= (uint)blockSize;
            }
            IOUtil.ReadAndWrite(ins, outs, (int)size);
        }

        /// <summary>
        /// Rebuilds a chunk-offset table. It copies the 4-byte version and flags and the entry
        /// count, then reads each offset of modeLen bytes, adds delta and appends it big-endian.
        /// For example, offset 1000 with delta 24 becomes 1024. The table is taken from contents
        /// when set, otherwise from the source, and the whole result is written once.
        /// </summary>
        public static void IndexCopy(FileStream ins, FileStream outs, Box box, string mode, int modeLen, long delta = 0)
        {
            Stream s;
            if (string.IsNullOrEmpty(box.contents))
            {
                ins.Seek(box.GetContentStartPosition(), SeekOrigin.Begin);
                s = ins;
            }
            else
            {
                s = new MemoryStream(Encoding.ASCII.GetBytes(box.contents));
            }
            byte[] bs = new byte[0];
            bs = IOUtil.Append(bs, IOUtil.Read(s, 4));//Version + Flags
            uint count = IOUtil.ReadUInt32(s);
            // The count was read as a number; its bytes are turned back into the file's big-endian
            // order before being appended.
            byte[] countBytes = BitConverter.GetBytes(count);
            Array.Reverse(countBytes);
            bs = IOUtil.Append(bs, countBytes);
            uint uOffset = 0;
            UInt64 qOffset = 0;
            for (int i = 0; i < count; i++)
            {
                if (mode == ">I")
                {
                    byte[] offsetBytes = IOUtil.Read(s, modeLen);
                    uOffset = IOUtil.BytesToUInt32(offsetBytes);
                    uOffset += (uint)delta;
                    Array.Clear(offsetBytes, 0, offsetBytes.Length);
                    offsetBytes = BitConverter.GetBytes(uOffset);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(offsetBytes);
                    bs = IOUtil.Append(bs, offsetBytes);

                }
                else if (mode == ">Q")
                {
                    byte[] offsetBytes = IOUtil.Read(s, modeLen);
                    qOffset = IOUtil.BytesToUInt64(offsetBytes);
                    qOffset += (UInt64)delta;
                    Array.Clear(offsetBytes, 0, offsetBytes.Length);
                    offsetBytes = BitConverter.GetBytes(qOffset);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(offsetBytes);
                    bs = IOUtil.Append(bs, offsetBytes);
                }

            }
            IOUtil.WriteBytes(outs, bs, false);
        }

        public static void StcoCopy(FileStream ins, FileStream outs, Box box, long delta = 0)
        {
            IndexCopy(ins, outs, box, ">I", 4, delta);
        }
        public static void Co64Copy(FileStream ins, FileStream outs, Box box, long delta = 0)
        {
            IndexCopy(ins, outs, box, ">Q", 8, delta);
        }

        public long GetContentStartPosition()
        {
            return position + headerSize;
        }
        /// <summary>
        /// Writes the header using GetSize, so sizes must already be up to date. stco and co64
        /// bodies get their offsets shifted by delta. A box with contents writes that string, and a
        /// uuid box writes the identifier bytes first. Every other box is copied verbatim from the
        /// source.
        /// </summary>
        public virtual void Save(FileStream ins, FileStream outs, long delta)
        {
            if (headerSize == 16)
            {
                IOUtil.WriteUInt32(outs, 1);
                IOUtil.WriteString(outs, name, false);
                IOUtil.WriteULong(outs, (ulong)GetSize());
            }
            else if (headerSize == 8)
            {
                IOUtil.WriteUInt32(outs, (UInt32)GetSize());
                IOUtil.WriteString(outs, name, false);
            }
            // Moves the source to this box's body so that the verbatim or table copy reads from
            // the right place.
            if (GetContentStartPosition() >= 0)
                ins.Seek(GetContentStartPosition(), SeekOrigin.Begin);

            if (name == Constants.TAG_STCO)
            {
            Box.StcoCopy(ins, outs, this, delta);


            }
            else if (name == Constants.TAG_CO64)
            {
                Debug.Log("CO64:" + name);
                Box.Co64Copy(ins, outs, this, delta);


            }
           else if (!string.IsNullOrEmpty(contents))
           {
                // The identifier bytes come before contents, so contentSize must cover both for
                // the written header to match the body.
                if(name == Constants.TAG_UUID)
                {
                    byte[] bs = IOUtil.HexStringToBytes(SpatMetaUtil.SPHERICAL_UUID_ID);
                    bs = IOUtil.Append(bs, IOUtil.StringToBytes(contents));
                    IOUtil.WriteBytes(outs, bs, false);

                }
                else
                {
                    IOUtil.WriteString(outs, contents, false);
                }
                Debug.Log(name + " " + contents);

           }
           else
            {
                Box.TagCopy(ins, outs, contentSize);

            }
        }
        /// <summary>
        /// The full length written into the size field: header plus body.
        /// </summary>
        public long GetSize()
        {
            if(name == Constants.TAG_UUID)
                Debug.Log("UUUUUU:"+contentSize);
            return headerSize + contentSize;
        }

        public virtual void PrintStruct(string indent="")
        {
            Debug.LogFormat("{0} name:{1} headSize:{2} contentSize:{3} content:{4} getSize():{5}",indent,name,headerSize,contentSize,contents,GetSize());
        }
        /// <summary>
        /// Created on first access and kept in a static field, so later reads return the same
        /// stream.
        /// </summary>
        public static FileStream testOutput
        {
            get
            {
                if (_testOutput == null)
                {
                    _testOutput = IOUtil.GenFileStream("D:/C#");
                }
                return _testOutput;
            }
        }

        static FileStream _testOutput;
    }

    /// <summary>
    /// Four-character box type codes. CONTAINERS_LIST is the container tags followed by
    /// SOUND_SAMPLE_DESCRIPTIONS, so sound sample entries are parsed as containers whose children
    /// come after a fixed-size header.
    /// </summary>
    public class Constants
    {
        public static string TRAK_TYPE_VIDE = "vide";
        public static string TAG_STCO = "stco";
        public static string TAG_CO64 = "co64";
        public static string TAG_FREE = "free";
        public static string TAG_MDAT = "mdat";
        public static string TAG_XML = "xml ";
        public static string TAG_HDLR = "hdlr";
        public static string TAG_FTYP = "ftyp";
        public static string TAG_ESDS = "esds";
        public static string TAG_SOUN = "soun";
        public static string TAG_SA3D = "SA3D";
        public static string TAG_MOOV = "moov";
        public static string TAG_UDTA = "udta";
        public static string TAG_META = "meta";
        public static string TAG_TRAK = "trak";
        public static string TAG_MDIA = "mdia";
        public static string TAG_MINF = "minf";
        public static string TAG_STBL = "stbl";
        public static string TAG_STSD = "stsd";
        public static string TAG_UUID = "uuid";
        public static string TAG_WAVE = "wave";
        public static string TAG_NONE = "NONE";
        public static string TAG_RAW_ = "raw ";
        public static string TAG_TWOS = "twos";
        public static string TAG_SOWT = "sowt";
        public static string TAG_FL32 = "fl32";
        public static string TAG_FL64 = "fl64";
        public static string TAG_IN24 = "in24";
        public static string TAG_IN32 = "in32";
        public static string TAG_ULAW = "ulaw";
        public static string TAG_ALAW = "alaw";
        public static string TAG_LPCM = "lpcm";
        public static string TAG_MP4A = "mp4a";
        public static string[] SOUND_SAMPLE_DESCRIPTIONS = {TAG_NONE,
            TAG_RAW_,
            TAG_TWOS,
            TAG_SOWT,
            TAG_FL32,
            TAG_FL64,
            TAG_IN24,
            TAG_IN32,
            TAG_ULAW,
            TAG_ALAW,
            TAG_LPCM,
            TAG_MP4A};
        public static string[] CONTAINERS_LIST = IOUtil.Append(new string[]{TAG_MDIA,
            TAG_MINF,
            TAG_MOOV,
            TAG_STBL,
            TAG_STSD,
            TAG_TRAK,
            TAG_UDTA,
            TAG_WAVE
        }, SOUND_SAMPLE_DESCRIPTIONS
            );
    }

    /// <summary>
    /// A box whose body is padding bytes followed by child boxes, with padding copied verbatim on
    /// Save. The static lists record the tags and boxes met during loading across all loads; this
    /// code only adds to them.
    /// </summary>
    public class Container : Box
    {
        public int padding = 0;
        public static int cCount;
        public static int bCount;
        public static List<string> cList = new List<string>();
        public static List<string> bList = new List<string>();
        public static List<Box> CList = new List<Box>();
        public static List<Box> BList = new List<Box>();

        public List<Box> boxList;

        public Container()
        {
        }

        
        /// <summary>
        /// Tags outside CONTAINERS_LIST, and an mp4a of size 12, are loaded as leaves, with SA3D
        /// handed to Sa3d. Other tags become containers whose children are read through
        /// LoadMultiple. A bad size, an overrun or any failed child returns null, and the caller
        /// passes that up.
        /// </summary>
        public static Box GetInstanceFromLoad(FileStream fs, long position, long end)
        {
            fs.Seek(position, SeekOrigin.Begin);
            int headerCount = 8;
            long size = IOUtil.ReadUInt32(fs);
            string tag = IOUtil.ReadString(fs, 4);
            Debug.LogFormat("{0}container.Load(maybe C,maybe B) pos:{1} end:{2} name:{3} size:{4}",stackIndent,position,end, tag,size);
            // An mp4a of size 12 has only 4 bytes after its header, too few for a sample
            // description, so it is kept as a leaf.
            if (!IOUtil.CheckStrInArray(Constants.CONTAINERS_LIST, tag) || (tag.Equals(Constants.TAG_MP4A) && size == 12))
            {
                if (tag == Constants.TAG_SA3D)
                {
                    Debug.Log("checksa3d return genSa3d");
                    return Sa3d.GetInstanceFromLoad(fs, position, end);
                }
                bList.Add(tag);
                Box newBox = Box.GetInstanceFromLoad(fs, position, end);
                if (newBox != null)
                {
                    BList.Add(newBox);
                    return newBox;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (size == 1)
                {
                    Debug.Log("size ==1,resize");
                    size = (long)IOUtil.ReadUInt64(fs);
                    headerCount = 16;
                }
                if (size < 8)
                {
                    Debug.LogFormat("error, invalid size:{0} in container:{1} at:{2}", size, tag, position);
                    return null;
                }
                if (position + size > end)
                {
                    Debug.LogFormat("error, container size excced:{0} pos:{1} size:{2} end:{3}", position + size,position,size,end);
                    return null;
                }

                // stsd carries 4 bytes of version and flags plus a 4-byte entry count before its
                // entries, hence 8.
                int padding = 0;
                if (tag == Constants.TAG_STSD)
                {
                    padding = 8;
                }
                // The version is read 8 bytes past the header (6 reserved bytes and a 2-byte data
                // reference index) and the stream is restored. Padding is the version's fixed
                // fields plus those 8 bytes: 28, 44 or 64. Any other version leaves padding 0.
                if (IOUtil.CheckStrInArray(Constants.SOUND_SAMPLE_DESCRIPTIONS, tag))
                {
                    long oldPos = fs.Position;
                    fs.Seek(oldPos + 8, SeekOrigin.Begin);
                    Int16 version = IOUtil.ReadShort(fs);
                    fs.Seek(oldPos, SeekOrigin.Begin);
                    if (version == 0)
                    {
                        padding = 20 + 8;
                    }
                    else if (version == 1)
                    {
                        padding = 36 + 8;
                    }
                    else if (version == 2)
                    {
                        padding = 56 + 8;
                    }
                    else
                    {
                        Debug.LogFormat("unsupport Sample Description version:{0}", version);
                    }
                }
                Container container = new Container();
                container.name = tag;
                container.position = position;
                // meta counts 12 header bytes, the usual 8 plus 4 of version and flags, so its
                // children are parsed from 4 bytes later.
                container.headerSize = (tag == Constants.TAG_META ? 12 : headerCount);
                container.contentSize = size - headerCount;
                container.padding = padding;
                // Children span from after the header and padding to the end of this box; a null
                // list means one of them failed.
                container.boxList = LoadMultiple(fs, position + container.headerSize + padding, position + size);
                if (container.boxList == null)
                {
                    Debug.LogFormat("{0}box -> {1} contents null",stackIndent, container.name);
                    return null;
                }
                cList.Add(container.name);
                if (container.name == "uuid")
                    Debug.Log("1111111111111111:"+container.contentSize);
                return container;
            }
        }

        /// <summary>
        /// Holds one entry per active LoadMultiple call; its top value is the current nesting
        /// depth, shown as asterisks in the log.
        /// </summary>
        static Stack<int> stack = new Stack<int>();
        static string stackIndent
        {
            get
            {
                string indent = string.Empty;
                for(int i=0;i<stack.Peek();i++)
                {
                  indent+="*";
                }
                return indent;
            }
        }
        /// <summary>
        /// Loads sibling boxes one after another from position up to end, moving by each box's
        /// GetSize. Any failure drops the whole list and returns null. With position and end both 0
        /// the result is an empty list.
        /// </summary>
        public static List<Box> LoadMultiple(FileStream fs, long position = 0, long end = 0)
        {
		
			stack.Push(stack.Count);

            List<Box> boxList = new List<Box>();
            while (position < end)
            {
                Box box = GetInstanceFromLoad(fs, position, end);
                if (box == null)
                {
                    Debug.Log("error, failed to load box");
                    return null;
                }
                else
                {
                    boxList.Add(box);
                    position = box.position + box.GetSize();
                }
            }
			stack.Pop();
            return boxList;


        }

        /// <summary>
        /// Recomputes contentSize bottom-up as padding plus the full size of each child, so the
        /// headers Save writes match the edited tree. Leaf sizes are used as stored, so a leaf
        /// whose contents changed needs its contentSize updated before this runs.
        /// </summary>
        public void Resize()
        {
            this.contentSize = padding;
            foreach (Box box in this.boxList)
            {
                if (box is Container)
                    (box as Container).Resize();
                this.contentSize += box.GetSize();
            }
        }

        public override void PrintStruct(string indent = "")
        {
            Debug.LogFormat("{0} name:{1} headSize:{2} contentSize:{3} content:{4} getSize():{5} padding:{6} position:{7}",indent,name, headerSize, contentSize, contents, GetSize(),padding,position);
        }

        /// <summary>
        /// Drops every direct child named tag and recurses into the containers it keeps.
        /// contentSize becomes the sum of the kept children only, without padding; Resize
        /// recomputes it with padding.
        /// </summary>
        public void Remove(string tag)
        {
            List<Box> boxList = new List<Box>();
            contentSize = 0;
            foreach (Box box in this.boxList)
            {
                if (box.name != tag)
                {
                    boxList.Add(box);
                    if (box is Container)
                        (box as Container).Remove(tag);
                    contentSize += box.GetSize();
          
                    
				}



            }
            this.boxList = boxList;

        }
        /// <summary>
        /// Appends newBox unless a direct child already has the same name, in which case it returns
        /// false. Sizes are not updated here; Resize does that.
        /// </summary>
        public bool Add(Box newBox)
        {
            foreach (Box box in boxList)
            {
                if (box.name == newBox.name)
                {
                    Debug.Log("error, cannot merge leafs");
                    return false;
                }
            }
            this.boxList.Add(newBox);
            return true;
        }
        private bool Merge(Container container)
        {
            foreach (Box box in container.boxList)
            {
                if (Add(box))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the header, then copies the padding bytes from just after the source header, then
        /// saves each child in order. delta is passed down so nested stco and co64 tables are
        /// shifted too.
        /// </summary>
        public override void Save(FileStream ins, FileStream outs, long delta)
        {
            if (headerSize == 16)
            {
                IOUtil.WriteUInt32(outs, 1);
                IOUtil.WriteString(outs, name, false);
                IOUtil.WriteULong(outs, (ulong)GetSize());
            }
            else if (headerSize == 8)
            {
                IOUtil.WriteUInt32(outs, (UInt32)GetSize());
                IOUtil.WriteString(outs, name, false);
            }
            if (padding > 0)
            {
                ins.Seek(GetContentStartPosition(), SeekOrigin.Begin);
                Box.TagCopy(ins, outs, padding);
            }
            foreach (Box box in boxList)
            {
                box.Save(ins, outs, delta);
            }

        }

        public void TestPrint()
        {
            Debug.Log("Container");
        }

    }

}
