using System.IO;
using System.Xml.Serialization;

namespace QuadSequencer.HW
{
    /// <summary>
    /// A .qseq file: the sequence and the hardware settings it was made with, as XML.
    /// </summary>
    public class QSeqFile
    {
        public QHVS QHVS;
        public QHVS.HardwareSettings HWSettings;

        public static QSeqFile LoadFrom(string filename)
        {
            using (var stream = File.OpenRead(filename))
                return (QSeqFile)new XmlSerializer(typeof(QSeqFile)).Deserialize(stream);
        }

        public void SaveTo(string filename)
        {
            using (var stream = File.Create(filename))
                new XmlSerializer(typeof(QSeqFile)).Serialize(stream, this);
        }
    }
}
