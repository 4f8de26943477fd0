/*
 * Immutable tree node built by three constructors: a bank node whose Url is the given value
 * appended to a fixed logo address, a section node, and a file leaf that carries a url, a bearer
 * token and a file type.
 */
using System.Collections.Generic;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Entity
{
    public class MemoItemEntity
    {
        public string Title { get; }

        public bool IsBank { get; }

        public bool IsSection { get; }

        public string Url { get; }
        public string BearerToken { get; }

        public List<MemoItemEntity> Memos { get; }
        public string FileType { get; }

        public MemoItemEntity(string title, string url, List<MemoItemEntity> memos)
        {
            Title = title;
            Url = "https://realty.example/u/banks/bank_logo_sq/" + url;
            // Null or empty children become a fresh empty list, so bank and section nodes never
            // expose null Memos.
            if (memos.IsNotNullNorEmpty())
            {
                Memos = memos;
            }
            else
            {
                Memos = new List<MemoItemEntity>();
            }

            IsBank = true;
        }

        public MemoItemEntity(string title, List<MemoItemEntity> memos)
        {
            Title = title;

            if (memos.IsNotNullNorEmpty())
            {
                Memos = memos;
            }
            else
            {
                Memos = new List<MemoItemEntity>();
            }

            IsSection = true;
        }

        /// <summary>
        /// This leaf constructor sets neither flag and leaves Memos null.
        /// </summary>
        public MemoItemEntity(string title, string url, string bearerToken, string fileExt)
        {
            Title = title;

            Url = url;
            BearerToken = bearerToken;
            FileType = fileExt;
        }
    }
}
