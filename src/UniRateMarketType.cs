/// <summary>
/// Names the two app stores, GooglePlay (0) and AmazonAppstore (1), as enum values.
/// </summary>
public enum UniRateMarketType {
    GooglePlay,
    AmazonAppstore
};
