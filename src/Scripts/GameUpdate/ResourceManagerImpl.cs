/*
 * Looks up resources that updates wrote under the writable data path; a file that exists there is
 * preferred. GetResourceFileInfo builds on GetResourceFileName and wraps a found file in an
 * ExternalResource. Its constructor reads the whole file once to fix the size and CRC.
 */
using System;
using System.IO;
using UnityEngine;

namespace GameUpdate {
    /// <summary>
    /// 更新资源的查找：更新下载到可写目录(PersistentDataPath)的资源文件优先于包内资源。
    /// GetResourceFileName 返回已更新的资源文件的完整路径，没有更新时返回空串(用包内的)。
    /// </summary>
    public class ResourceManagerImpl : Singleton<ResourceManagerImpl> {
        private class ExternalResource : IResource {
            private readonly string _resourceName;
            private readonly string _resourceFileName;
            private readonly long _size;
            private readonly string _crc;

            public ExternalResource(string resourceName, string resourceFileName) {
                _resourceName = resourceName;
                _resourceFileName = resourceFileName;
                // The file is read again on every GetResourceFileInfo call; the bytes themselves
                // are not kept.
                byte[] bytes = File.ReadAllBytes(resourceFileName);
                _size = bytes.LongLength;
                _crc = Crc32(bytes).ToString();
            }

            public string ResourceName { get { return _resourceName; } }
            public string ResourceFileName { get { return _resourceFileName; } }
            /// <summary>
            /// Local update files carry no version, so this is always empty.
            /// </summary>
            public string Version { get { return string.Empty; } }
            public long Size { get { return _size; } }
            public string CRC { get { return _crc; } }

            public int CompareTo(IResource other) {
                // Ordinal comparison by name. A null other is compared as a null name, so any
                // non-null name sorts after it.
                return string.CompareOrdinal(_resourceName, other != null ? other.ResourceName : null);
            }

            /// <summary>
            /// Standard bitwise CRC-32 with the reflected polynomial 0xEDB88320, all-ones start
            /// value and final inversion. The result is stored as a decimal string.
            /// </summary>
            private static uint Crc32(byte[] bytes) {
                uint crc = 0xFFFFFFFF;
                for (int i = 0; i < bytes.Length; ++i) {
                    crc ^= bytes[i];
                    for (int k = 0; k < 8; ++k) {
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                    }
                }
                return ~crc;
            }
        }

        /// <summary>已更新的资源文件的完整路径，没有时返回空串</summary>
        public string GetResourceFileName(string resourceName) {
            if (string.IsNullOrEmpty(resourceName)) {
                return string.Empty;
            }
            string filePath = ResourceManager.PersistentDataPath + resourceName;
            return File.Exists(filePath) ? filePath : string.Empty;
        }

        /// <summary>已更新的资源文件的信息(大小、CRC)，没有时返回 null</summary>
        public IResource GetResourceFileInfo(string resourceName) {
            string filePath = GetResourceFileName(resourceName);
            // GetResourceFileName signals absence with the empty string, never null.
            if (filePath == string.Empty) {
                return null;
            }
            return new ExternalResource(resourceName, filePath);
        }
    }
}
