using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// 以uint为key, Variable为value的集体
    /// </summary>
    public interface IUintToIVariable
    {
        /// <summary>
        /// 通过uint类型的key来获取或者设置值
        /// </summary>
        /// <param name="key">任意一个uint类型的值</param>
        /// <returns>返回key对应的值</returns>
        IVariable this[uint key]
        {
            // Returns the variable stored under the key, which is a four-byte id read from the
            // database.
            get;
            // Setting replaces any existing entry for the key, unlike Add, which expects the key
            // to be new.
            set;
        }

        /// <summary>
        /// 添加一个不会重复的key和对应的value至集体中
        /// </summary>
        /// <param name="key">从数据库中取出的size为4的ID</param>
        /// <param name="value">key对应的变量类型</param>
        void Add(uint key, IVariable value);

        /// <summary>
        /// 判断键或者值是否包含在集体之中， Contains实质上同ContainsKey
        /// </summary>
        /// <param name="key">某一个uint类型的key</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool Contains(uint key);

        /// <summary>
        /// 判断键是否包含在集体之中
        /// </summary>
        /// <param name="key">某一个uint类型的key</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool ContainsKey(uint key);

        /// <summary>
        /// 判断值是否在集体之中
        /// </summary>
        /// <param name="value">某一个IVariable类型的值</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool ContainsValue(IVariable value);


        /// <summary>
        /// 通过key值来移除key和对应的value
        /// </summary>
        /// <param name="key">任意一个uint类型的值</param>
        void Remove(uint key);

        /// <summary>
        /// 返回所有的key值
        /// </summary>
        System.Collections.ICollection Keys
        {
            // Non-generic collection, so callers must cast each item to uint.
            get;
        }

        /// <summary>
        /// 返回所有的value值
        /// </summary>
        System.Collections.ICollection Values
        {
            // Non-generic collection, so callers must cast each item to IVariable.
            get;
        }

        /// <summary>
        /// 清空集体中所有数据
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// 以uint为key, IDiagnosticMessage为value的集体
    /// </summary>
    public interface IUintToIDiagnosticMessage
    {
        /// <summary>
        /// 通过uint类型的key来获取或者设置值
        /// </summary>
        /// <param name="key">任意一个uint类型的值</param>
        /// <returns>返回key对应的值</returns>
        IDiagnosticMessage this[uint key]
        {
            // Keys are diagnostic message ids, expected to be in the range 0 to 255.
            get;
            // Setting replaces any existing message for the key, unlike Add, which expects the key
            // to be new.
            set;
        }

        /// <summary>
        /// 添加一个不会重复的key和对应的value至集体中
        /// </summary>
        /// <param name="key">0-255</param>
        /// <param name="value">key对应的变量类型</param>
        void Add(uint key, IDiagnosticMessage value);

        /// <summary>
        /// 判断键或者值是否包含在集体之中， Contains实质上同ContainsKey
        /// </summary>
        /// <param name="key">某一个uint类型的key</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool Contains(uint key);

        /// <summary>
        /// 判断键是否包含在集体之中
        /// </summary>
        /// <param name="key">某一个uint类型的key</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool ContainsKey(uint key);

        /// <summary>
        /// 判断值是否在集体之中
        /// </summary>
        /// <param name="value">某一个IDiagnosticMessage类型的值</param>
        /// <returns>返回是否包含在集体之中</returns>
        bool ContainsValue(IDiagnosticMessage value);

  
        /// <summary>
        /// 通过key值来移除key和对应的value
        /// </summary>
        /// <param name="key">任意一个uint类型的值</param>
        void Remove(uint key);

        /// <summary>
        /// 返回所有的key值
        /// </summary>
        System.Collections.ICollection Keys
        {
            // Unlike IUintToIVariable, this interface has no Clear, so entries can only be removed
            // one at a time.
            get;
        }

        /// <summary>
        /// 返回所有的value值
        /// </summary>
        System.Collections.ICollection Values
        {
            // Non-generic collection, so callers must cast each item to IDiagnosticMessage.
            get;
        }
    }

  
}
