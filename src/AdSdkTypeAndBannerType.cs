/// <summary>
/// Lists the ad SDK choices and banner placements, each starting with NONE.
/// </summary>
public enum AdSdkType {
    NONE, OPPO, VIVO, MI, HUAWEI, PANGOLIN, ERSANSAN, MGC

}

public enum BannerType {
    NONE, ShowBannerBottom, ShowBannerTop
}
