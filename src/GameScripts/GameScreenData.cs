/*
 * String-keyed bag of objects passed between screens. Its typed reads log a message and return
 * default(T) instead of throwing when the id is empty or missing, or when the stored value is of
 * another type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For some kind of data transfer between screens
/// </summary>
public class GameScreenData
{
    readonly Dictionary<string, object> mData = null;

    public GameScreenData()
    {
        mData = new Dictionary<string, object>();
    }

    public GameScreenData(GameScreenData _data)
    {
        // Copies the entries into a new dictionary, so adding to the copy leaves the source
        // unchanged, while the stored objects themselves are shared.
        mData = new Dictionary<string, object>(_data.mData);
    }

    public T TryGetData<T>(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            Debug.LogError("Try to get data with bad id");
            return default(T);
        }

        object retData;
        if (mData.TryGetValue(_id, out retData) == false)
        {
            Debug.LogWarning("Data not exist for id: " + _id);
            return default(T);
        }

        // A stored null fails the is test, so it is logged as a bad type and default is returned.
        if (retData is T)
        {
            return (T) retData;
        }

        Debug.LogError("Try to get data for id: " + _id + " with bad type : " + typeof (T));
        return default(T);
    }

    public bool HasData<T>(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            Debug.LogError("Try to get data with bad id");
            return false;
        }

        if (mData.ContainsKey(_id) && mData[_id] is T)
        {
            return true;
        }

        return false;
    }

    public bool TryAddData<T>(string _id, T _data)
    {
        // Duplicate keys are rejected here, while AddData itself overwrites: adding "score" twice
        // through AddData keeps the second value.
        if (mData.ContainsKey(_id))
        {
            Debug.LogError("Try to add data with already existing key : " + _id);
            return false;
        }

        return AddData(_id, _data);
    }

    public bool AddData<T>(string _id, T _data)
    {
        if (string.IsNullOrEmpty(_id))
        {
            Debug.LogError("Try to add data with bad id");
            return false;
        }

        mData[_id] = _data;

        return true;
    }
}
