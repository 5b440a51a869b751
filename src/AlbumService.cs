/*
 * Answers the album routes: XMLData and JSONData wrap the id in a CompositeType with BoolValue
 * true, and test returns its input unchanged.
 */
namespace RestWCFServiceLibrary
{
    public class AlbumService : IAlbumSvc
    {
        public CompositeType XMLData(string id)
        {
            return new CompositeType { BoolValue = true, StringValue = id };
        }

        public CompositeType JSONData(string id)
        {
            return XMLData(id);
        }

        public CompositeType test(CompositeType data)
        {
            return data;
        }
    }
}
